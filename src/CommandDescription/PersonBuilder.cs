/*
 * Describes adding, deleting and editing a person as history nodes. Edit reports changes to the
 * preferred media file and to the preferred relationship. In the relationship case it names the
 * other partner, and the title node is null when nothing was added.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using TaldaTor.Shared.Data;

namespace FTM.Data.CommandDescription
{
    internal class PersonBuilder : BaseBuilder<IDbPerson>
    {
        public PersonBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbPerson person, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(person);

            descNode = new TNode("PC");
        }

        protected override void GetDescriptionForDeleteInternal(IDbPerson person, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(person);

            descNode = new TNode("PD");
        }

        protected override void GetDescriptionForEditInternal(IDbPerson person, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // An ID above zero means a preferred file is set, and its caption is shown. Zero or
            // negative IDs are reported as removed.
            if (data.IsChanged("PreferredMediaFileID"))
            {
                if (person.PreferredMediaFileId > 0)
                {
                    descNode.Add(new TNode("PSPP", new UNode(person.PreferredMediaFile.Caption)));
                }
                else
                {
                    descNode.Add(new TNode("PRPP"));
                }
            }

            // A change to null PreferredRelationship adds nothing, so clearing the preferred
            // spouse leaves no node.
            if (data.IsChanged(nameof(person.PreferredRelID)) && person.PreferredRelationship != null)
            {
                // The spouse is whichever side of the relationship is not this person. For
                // example, if person 7 is Person1 of a relationship with Person2 = 12, then 12 is
                // loaded.
                int spouseID = person.PreferredRelationship.Person1ID == person.ID
                ? person.PreferredRelationship.Person2ID : person.PreferredRelationship.Person1ID;

                var spouse = NextDB.DbPersonManager.Get(spouseID);
                descNode.Add(new TNode("PSPSN", new UNode(GetTitle(spouse))));
            }


            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(person);
        }
    }
}
