/*
 * Describes adding, deleting and editing a note as history nodes. When the note is attached to a
 * fact, the fact-specific keys are used and carry the fact type's name for localization. Otherwise
 * the generic keys are used. The note text is passed through the Rtf function node. Unlike the
 * other builders here, edit always sets the title node, even when no description was added.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;

namespace FTM.Data.CommandDescription
{
    internal class NoteBuilder : BaseBuilder<IDbNote>, IFtmHistoryCommandDescBuilder
    {
        public NoteBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbNote note, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(note);

            // Only a note attached to a fact gets the fact-type argument. Notes on any other
            // object, or on none, use the shorter key.
            if (note.LinkedDataObject is IDbFact fact)
            {
                string factTypeName = fact.FactType.Name;
                descNode = new TNode("NCF", new FNode(Function.LocalizedFactType, new UNode(factTypeName)),
                    new FNode(Function.Rtf, new UNode(note.Text)));
            }
            else
            {
                descNode = new TNode("NC",
                    new FNode(Function.Rtf, new UNode(note.Text)));
            }
        }

        protected override void GetDescriptionForDeleteInternal(IDbNote note, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(note);

            if (note.LinkedDataObject is IDbFact fact)
            {
                string factTypeName = fact.FactType.Name;
                // A deleted note's description names only the fact type and does not include the
                // text.
                descNode = new TNode("NDF", new FNode(Function.LocalizedFactType, new UNode(factTypeName)));
            }
            else
            {
                descNode = new TNode("ND");
            }
        }

        protected override void GetDescriptionForEditInternal(IDbNote note, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            titleNode = CreateOwnerNode(note);

            IDbDataObject linkDataObject = note.LinkedDataObject;
            if (linkDataObject == null)
            {
                data.IsChanged(nameof(note.LinkID));
            }

            // The NoteText column is checked, but the displayed value is read from the Text
            // property.
            if (data.IsChanged(nameof(note.NoteText)))
            {
                if (linkDataObject is IDbFact fact)
                {
                    string factTypeName = fact.FactType.Name;
                    descNode.Add(new TNode("NEF",
                        new FNode(Function.LocalizedFactType, new UNode(factTypeName)),
                        new FNode(Function.Rtf, new UNode(note.Text))));
                }
                else
                {
                    descNode.Add(new TNode("NE",
                        new FNode(Function.Rtf, new UNode(note.Text))));
                }
            }

            // The change in privacy is shown as one of two fixed keys, one for each new state.
            if (data.IsChanged(nameof(note.Private)))
            {
                if (note.Private)
                {
                    descNode.Add(new TNode("NEPT1"));
                }
                else
                {
                    descNode.Add(new TNode("NEPT0"));
                }
            }
        }
    }
}
