/*
 * Builds history nodes for dynamic filters, which carry a type, a name and a list of colors. Add
 * and delete pick a template key by filter type. Edit describes a color change, a rename, or both,
 * and sets a title only when something was added. Colors are turned into enum names inside a
 * localized color-list node, so the displayed color text comes from formatting rather than from
 * the stored values.
 */
using System.Linq;
using TaldaTor.Shared.Data;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.NextDB;
using FTM.Data.DB;
using System;
using FTM.Data.NextDB.Commands;

namespace FTM.Data.CommandDescription
{
    internal class DynamicFilterBuilder : BaseBuilder<IDbDynamicFilter>, IFtmHistoryCommandDescBuilder
    {
        public DynamicFilterBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbDynamicFilter filter, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(filter);
            descNode = CreateDescriptionForAdd(filter);
        }

        protected override void GetDescriptionForDeleteInternal(IDbDynamicFilter filter, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(filter);
            descNode = CreateDescriptionForDelete(filter);
        }

        protected override void GetDescriptionForEditInternal(IDbDynamicFilter filter, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // A color change and a rename can both be recorded in one edit, each as its own entry.
            if (data.IsChanged("Colors"))
            {
                descNode.Add(CreateDescriptionForEdit(filter));
            }
            if (data.IsChanged("Name"))
            {
                // The rename entry takes the previous name from the change data and the current
                // name from the filter.
                descNode.Add(new TNode("CLCN", new UNode(data.GetOldValueOrDefault<string>("Name")), new UNode(filter.Name)));
            }
            // The title depends on the whole description, so a change to other fields produces no
            // entry.
            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(filter);
        }

        private BaseNode CreateDescriptionForAdd(IDbDynamicFilter filter)
        {
            var colorListNode = CreateColorList(filter);

            // Default and Person share one key; a type not listed gives a null description while
            // the title is still set.
            switch (filter.Type)
            {
                case DynamicFilterType.Default:
                case DynamicFilterType.Person:
                    return new TNode("CLAS", colorListNode);

                case DynamicFilterType.Couple:
                    return new TNode("CLSA", colorListNode);

                case DynamicFilterType.CoupleDelete:
                    return new TNode("CLSAD", colorListNode);

                case DynamicFilterType.Colleague:
                    return new TNode("CLSD", colorListNode);

                case DynamicFilterType.MemberOf:
                    return new TNode("CLSMA", colorListNode);

                case DynamicFilterType.MemberOfDelete:
                    return new TNode("CLSMAD", colorListNode);

                default:
                    return null;
            }

        }

        private BaseNode CreateDescriptionForDelete(IDbDynamicFilter filter)
        {
            // Chooses keys in the same way as add; an unlisted type yields null.
            switch (filter.Type)
            {
                case DynamicFilterType.Default:
                case DynamicFilterType.Person:
                    return new TNode("CLD");

                case DynamicFilterType.Couple:
                    return new TNode("CLDA");

                case DynamicFilterType.CoupleDelete:
                    return new TNode("CLDAD");

                case DynamicFilterType.Colleague:
                    return new TNode("CLDD");

                case DynamicFilterType.MemberOf:
                    return new TNode("CLDFA");

                case DynamicFilterType.MemberOfDelete:
                    return new TNode("CLDMAD");

                default:
                    return null;
            }

        }

        private BaseNode CreateDescriptionForEdit(IDbDynamicFilter filter)
        {
            var colorListNode = CreateColorList(filter);
            if (filter.Type == DynamicFilterType.Person)
            {
                // Person filters pick the key by color count: two or more colors use one key, and
                // one color or none uses another.
                if (colorListNode.SubNodesCount > 1)
                {
                    return new TNode("CLSM", colorListNode);
                }
                return new TNode("CLS", colorListNode);
            }
            // Non-person filters describe a color edit with the same node as an add.
            return CreateDescriptionForAdd(filter);
        }

        private BaseNode CreateColorList(IDbDynamicFilter filter)
        {

            // The lazy Select is materialized by ToArray, so each color is converted exactly once
            // when the node is built.
            var nodes = filter.Colors.Select(c => ToColorNode(c));
            return new FNode(Function.LocalizedColorList, nodes.ToArray());

        }

        internal static BaseNode ToColorNode(System.Drawing.Color c)
        {
            // Maps the actual color to a SingleColors member, whose enum name becomes the text
            // argument; a value with no defined member yields a null name.
            SingleColors color = ColorCodingColors.GetSingleColor(c);
            string colorName = Enum.GetName(color.GetType(), color);
            return new UNode(colorName);
        }
    }
}
