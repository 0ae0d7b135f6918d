/*
 * Turns a change to a master source into description nodes for the history log. Add and delete
 * each produce one fixed key under an owner title. Edit adds one node per changed column. It picks
 * between two paths by SourceType: type 0 reports the plain title, author and publisher columns,
 * and any other type reports changes to the TemplateData array one index at a time. Call number,
 * comments and repository are reported on both paths. When no node was added, the title node is
 * null.
 */
using System;
using FTM.Data.CommandDescription.FormatInfo;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Data;
using Newtonsoft.Json;

namespace FTM.Data.CommandDescription
{
    internal class MasterSourceBuilder : BaseBuilder<IDbMasterSource>
    {
        public MasterSourceBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbMasterSource source, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(source);

            descNode = new TNode("MSC");
        }

        protected override void GetDescriptionForDeleteInternal(IDbMasterSource source, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(source);

            descNode = new TNode("MSD");
        }

        protected override void GetDescriptionForEditInternal(IDbMasterSource source, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // The type change is added first, so it comes before the field changes that depend on
            // the new type.
            if (data.IsChanged(nameof(source.SourceType)))
            {
                descNode.Add(new TNode("MSEST",
                    new FNode(Function.MasterSourceType,
                        new UNode(source.SourceType))));
            }

            // SourceType 0 keeps its data in separate columns. Every other type stores its fields
            // in the TemplateData array, so each path checks a different set of columns.
            if (source.SourceType == 0)
            {
                GetDescriptionForEditLegacy(source, data, descNode);
            }
            else
            {
                GetDescriptionForEditTemplate(source, data, descNode);
            }

            if (data.IsChanged(nameof(source.CallNumber)))
            {
                descNode.Add(new TNode("MSECN", new UNode(source.CallNumber)));
            }
            
            if (data.IsChanged(nameof(source.Comments)))
            {
                descNode.Add(new TNode("MSEC", new UNode(source.Comments)));
            }

            if (data.IsChanged(nameof(source.RepositoryID)))
            {
                // Only the RepositoryID column is compared, but the node shows the title of the
                // linked repository object.
                descNode.Add(new TNode("MSER", new UNode(GetTitle(source.Repository))));
            }

            // A null title node goes with an empty description, so an edit that changed none of
            // the watched columns produces no title.
            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(source);
        }

        private void GetDescriptionForEditLegacy(IDbMasterSource source, NewOldData data, VariantNode descNode)
        {
            if (data.IsChanged(nameof(source.Title)))
            {
                descNode.Add(new TNode("MSET", new UNode(source.Title)));
            }

            if (data.IsChanged(nameof(source.Author)))
            {
                descNode.Add(new TNode("MSEA", new UNode(source.Author)));
            }

            if (data.IsChanged(nameof(source.PublisherName)))
            {
                descNode.Add(new TNode("MSEPN", new UNode(source.PublisherName)));
            }

            if (data.IsChanged(nameof(source.PublisherLocation)))
            {
                descNode.Add(new TNode("MSEPL", new UNode(source.PublisherLocation)));
            }

            if (data.IsChanged(nameof(source.PublishDate)))
            {
                descNode.Add(new TNode("MSEPD", new UNode(source.PublishDate)));
            }
        }

        private void GetDescriptionForEditTemplate(IDbMasterSource source, NewOldData data, VariantNode descNode)
        {
            if (data.IsChanged(nameof(source.Title)))
            {
                AddTitleChange(source, descNode);
            }

            // Nothing below runs unless TemplateData itself changed. A title-only change is fully
            // handled by the call above.
            if (!data.IsChanged(nameof(source.TemplateData)))
            {
                return;
            }

            object[] oldData = null;
            // The old value arrives as a serialized string and has to be deserialized. The new
            // value is read already deserialized from the source object.
            var oldStr = data.GetOldValueOrDefault<string>(nameof(source.TemplateData));
            if (oldStr != null)
            {
                oldData = NextDbMasterSource.DeserializeTemplateData(oldStr);
            }

            var newData = source.TemplateData;
            // When the new array is null, each old index is reported with a null value. For
            // example, an old array of three items gives three field nodes for indexes 0, 1 and 2.
            if (newData == null)
            {
                if (oldData != null)
                {
                    for (int i = 0; i < oldData.Length; i++)
                    {
                        AddTemplateDataChange(i, null, source.SourceType, descNode);
                    }
                }
                return;
            }

            // When there was no old array, the title is reported and then only the non-empty
            // string entries are added, so blank template fields make no noise.
            if (oldData == null)
            {
                AddTitleChange(source, descNode);

                for (int i = 0; i < newData.Length; i++)
                {
                    if (newData[i] is string s && !string.IsNullOrEmpty(s))
                    {
                        AddTemplateDataChange(i, newData[i].ToString(), source.SourceType, descNode);
                    }
                }

                return;
            }

            for (int i = 0; i < newData.Length; i++)
            {
                // An index counts as changed when it lies past the end of the old array or when
                // its value differs by object.Equals. For example, old [a, b] and new [a, c, d]
                // report index 1 with c and index 2 with d.
                bool  isNew = i >= oldData.Length || !object.Equals(oldData[i], newData[i]);
                if (isNew)
                {
                    AddTemplateDataChange(i, newData[i]?.ToString(), source.SourceType, descNode);
                }
            }
        }

        private static void AddTitleChange(IDbMasterSource source, VariantNode descNode)
        {
            // A non-negative index means this source type keeps its title inside the template
            // array, so it is reported as that template field. Otherwise the plain title key is
            // used.
            int titleIndex = MasterSourceFormatHelper.GetTitleIndex(source.SourceType);
            if (titleIndex >= 0)
            {
                AddTemplateDataChange(titleIndex, source.Title, source.SourceType, descNode);
            }
            else
            {
                descNode.Add(new TNode("MSET", new UNode(source.Title)));
            }
        }

        private static void AddTemplateDataChange(int index, string newValue, int sourceType, VariantNode descNode)
        {
            // The field node carries both the source type and the index, because the index alone
            // does not identify a field without the type's template.
            descNode.Add(new TNode("MSETF",
                new FNode(Function.MasterSourceTemplateDataField,
                    new UNode(sourceType),
                    new UNode(index)),
                new UNode(newValue))
            );
        }
    }
}
