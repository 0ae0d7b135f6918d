/*
 * Builds history descriptions for master sources. Add and delete produce the fixed codes MSC and
 * MSD under the source's owner title, while edit appends one entry per changed column. SourceType
 * 0 is handled as the legacy layout with fixed columns such as Author and PublisherName. Any other
 * type is template-based: its fields sit in a TemplateData array, and each changed slot is
 * reported through MasterSourceTemplateDataField with the type and slot index.
 */
using FTM.Data.CommandDescription.FormatInfo;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Objects;
using FTM.Shared.Contracts.History;

namespace FTM.Data.CommandDescription
{
    internal class MasterSourceBuilder : BaseBuilder<IDbMasterSource>
    {
        public MasterSourceBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {

        }

        protected override void GetDescriptionForAddInternal(IDbMasterSource source,
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(source);
            descNode = new TNode("MSC");
        }

        protected override void GetDescriptionForDeleteInternal(IDbMasterSource source,
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(source);
            descNode = new TNode("MSD");
        }


        protected override void GetDescriptionForEditInternal(IDbMasterSource source,
            NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // The type change is added before the field entries, and the current type is rendered
            // through the MasterSourceType function.
            if (data.IsChanged("SourceType"))
            {
                descNode.Add(new TNode("MSEST", new FNode(Function.MasterSourceType, new UNode(source.SourceType))));
            }
            // The layout is chosen from the current type, not the old one.
            if (source.SourceType == 0)
            {
                GetDescriptionForEditLegacy(source, data, descNode);
            }
            else
            {
                GetDescriptionForEditTemplate(source, data, descNode);
            }
            if (data.IsChanged("CallNumber"))
            {
                descNode.Add(new TNode("MSECN", new UNode(source.CallNumber)));
            }

            if (data.IsChanged("Comments"))
            {
                descNode.Add(new TNode("MSEC", new UNode(source.Comments)));
            }

            if (data.IsChanged("RepositoryID"))
            {
                descNode.Add(new TNode("MSER", new UNode(GetTitle(source.Repository))));
            }


            // Computed after every entry is added, so an edit that touches only unreported columns
            // leaves the title null.
            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(source);
        }

        private void GetDescriptionForEditLegacy(IDbMasterSource source, NewOldData data,
           VariantNode descNode)
        {
        if (data.IsChanged("Title"))
            {
                descNode.Add(new TNode("MSET", new UNode(source.Title)));
            }
            if (data.IsChanged("Author"))
            {
                descNode.Add(new TNode("MSEA", new UNode(source.Author)));
            }
            if (data.IsChanged("PublisherName"))
            {
                descNode.Add(new TNode("MSEPN", new UNode(source.PublisherName)));
            }
            if (data.IsChanged("PublisherLocation"))
            {
                descNode.Add(new TNode("MSEPL", new UNode(source.PublisherLocation)));
            }
            if (data.IsChanged("PublishDate"))
            {
                descNode.Add(new TNode("MSEPD", new UNode(source.PublishDate)));
            }
        }

        private static void AddTitleChange(IDbMasterSource source, VariantNode descNode)
        {
            // GetTitleIndex maps the source type to the template slot holding the title. A
            // negative index means there is no such slot, and the title then falls back to a plain
            // MSET entry.
            var index = MasterSourceFormatHelper.GetTitleIndex(source.SourceType);
            if (index >= 0)
            {
                AddTemplateDataChange(index, source.Title, source.SourceType, descNode);
            }
            else
            {
                descNode.Add(new TNode("MSET", new UNode(source.Title)));
            }
        }

        /// <summary>
        /// Passing sourceType and index lets the field label be resolved later. newValue is null
        /// when a slot was cleared.
        /// </summary>
        private static void AddTemplateDataChange(int index, string newValue, int sourceType, VariantNode descNode)
        {
            descNode.Add(new TNode("MSETF", 
                new FNode(Function.MasterSourceTemplateDataField, new UNode(sourceType), new UNode(index)), 
                new UNode(newValue)));
        }

        private void GetDescriptionForEditTemplate(IDbMasterSource source, NewOldData data,
            VariantNode descNode)
        {
            if (data.IsChanged("Title"))
            {
                AddTitleChange(source, descNode);
            }
            // Template slots are compared only when the TemplateData column itself changed.
            if (!data.IsChanged("TemplateData"))
            {
                return;
            }
            object[] oldData = null;
            // The old value is stored as a serialized string and deserialized so it can be
            // compared slot by slot. If it is not a string, oldData stays null.
            if (data.GetOldValueOrDefault<string>("TemplateData") is string tmp)
            {
                oldData = NextDbMasterSource.DeserializeTemplateData(tmp);
            }
            var newData = source.TemplateData;
            // When the new data is null, every old slot is reported as cleared. For example, three
            // old slots yield three MSETF entries with null values.
            if (newData == null)
            {
                if (oldData != null)
                {
                    for (var i = 0; i < oldData.Length; i++)
                    {
                        AddTemplateDataChange(i, null, source.SourceType, descNode);
                    }
                }
            }
            else if (oldData == null)
            {
                // With no old data, the title and every non-empty string slot are reported as new.
                AddTitleChange(source, descNode);
                for (int i = 0; i < newData.Length; i++)
                {
                    if (newData[i] is string str && !string.IsNullOrEmpty(str))
                    {
                        AddTemplateDataChange(i, newData[i].ToString(), source.SourceType, descNode);
                    }
                }
            }
            else
            {
                // When both arrays exist, slots are compared with Equals, and slots beyond the old
                // length are always reported. Old [A, B] and new [A, C, D] report slots 1 and 2.
                // Slots present only in the old array are not reported.
                for (var i = 0; i < newData.Length; i++)
                {
                    if (i >= oldData.Length || !Equals(oldData[i], newData[i]))
                    {
                        AddTemplateDataChange(i, newData[i]?.ToString(), source.SourceType, descNode);
                    }
                }
            }
        }

    }
}
