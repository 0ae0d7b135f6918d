/*
 * Builds command-history descriptions for dynamic filters. For adds and deletes, the title is the
 * filter's owner node and the description is a template node picked by the filter type. Add and
 * edit templates also carry a localized list of the filter's colors. An edit is described only
 * when the Colors field changed.
 */
namespace FTM.Data.CommandDescription
{
    using System.Linq;
    using System.Drawing;

    using TaldaTor.Shared.Data;

    using FTM.Data.DB;
    using FTM.Data.NextDB;
    using FTM.Data.NextDB.Commands;
    using FTM.Data.DF.DataObjectProvider;
    using FTM.Data.CommandDescription.Nodes;

    internal class DynamicFilterBuilder : BaseBuilder<IDbDynamicFilter>, IFtmHistoryCommandDescBuilder
    {
        public DynamicFilterBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        { }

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
            // Only a Colors change produces an entry. Any other edit leaves titleNode null and
            // adds nothing to descNode.
            if (data.IsChanged("Colors"))
            {
                titleNode = CreateOwnerNode(filter);
                descNode.Add(CreateDescriptionForEdit(filter));
            }
            else
            {
                titleNode = null;
            }
        }

        #region Creat Command Description

        private BaseNode CreateDescriptionForAdd(IDbDynamicFilter filter)
        {
            BaseNode colorList = this.CreateColorList(filter);
            // Both patriarch list types share one template. Any filter type not listed yields a
            // null description.
            switch (filter.Type)
            {
                case DynamicFilterType.PatriarchsList:
                case DynamicFilterType.PatriarchsList_Desc:
                    return new TNode("CLAS", colorList);
                case DynamicFilterType.SwitchList:
                    return new TNode("CLSA", colorList);
                case DynamicFilterType.SwitchList_Desc:
                    return new TNode("CLSAD", colorList);
                case DynamicFilterType.SrchList:
                    return new TNode("CLSD", colorList);
                case DynamicFilterType.SrchMarriagedList:
                    return new TNode("CLSMA", colorList);
                case DynamicFilterType.SrchMarriagedList_Desc:
                    return new TNode("CLSMAD", colorList);
                default:
                    return null;
            }
        }

        private BaseNode CreateDescriptionForDelete(IDbDynamicFilter filter)
        {
            // Delete templates take no arguments, so the color list is not built here. Unlisted
            // types again give null.
            switch (filter.Type)
            {
                case DynamicFilterType.PatriarchsList:
                case DynamicFilterType.PatriarchsList_Desc:
                    return new TNode("CLD");
                case DynamicFilterType.SwitchList:
                    return new TNode("CLDA");
                case DynamicFilterType.SwitchList_Desc:
                    return new TNode("CLDAD");
                case DynamicFilterType.SrchList:
                    return new TNode("CLDD");
                case DynamicFilterType.SrchMarriagedList:
                    return new TNode("CLDFA");
                case DynamicFilterType.SrchMarriagedList_Desc:
                    return new TNode("CLDMAD");
                default:
                    return null;
            }
        }

        private BaseNode CreateDescriptionForEdit(IDbDynamicFilter filter)
        {
            var colorList = this.CreateColorList(filter);
            // Only descending patriarch lists get edit-specific wording, which depends on the
            // color count: two or more colors select "CLSM", while one or none select "CLS". Every
            // other type reuses its add template.
            if (filter.Type == DynamicFilterType.PatriarchsList_Desc)
            {
                if (colorList.SubNodesCount > 1)
                {
                    return new TNode("CLSM", colorList);
                }
                else
                {
                    return new TNode("CLS", colorList);
                }
            }
            else
            {
                return this.CreateDescriptionForAdd(filter);
            }
        }

        private BaseNode CreateColorList(IDbDynamicFilter filter)
        {
            // Each filter color is turned into a node in the filter's own order, and the list is
            // wrapped in the localized color-list function.
            return new FNode(Function.LocalizedColorList, filter.Colors.Select(c => CreateColorNode(c)).ToArray());
        }

        internal static BaseNode CreateColorNode(Color c)
        {
            // The color is first mapped to a SingleColors value, and that enum member's name
            // becomes the node text; Enum.GetName returns null if the value is not a defined
            // member.
            var color = ColorCodingColors.GetSingleColor(c);
            return new UNode(System.Enum.GetName(typeof(SingleColors), color));
        }

        #endregion
    }
}
