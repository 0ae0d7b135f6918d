/*
 * Describes an edit of an IDbRelationship from the first changed field it finds, testing
 * Person1ID, then Person2ID, then Nature, then Status. Each call therefore adds at most one entry
 * to descNode. The two partner branches mirror each other. When the opposite partner is still 0
 * and child relationships exist, the title is the person of the last child relationship. When the
 * opposite partner is set and unchanged, that partner becomes the title. Nature and status changes
 * are titled by the relationship itself, and any other path leaves the title null and adds
 * nothing.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using TaldaTor.Shared.Interfaces;
using System;
using System.Linq;

namespace FTM.Data.CommandDescription
{
    internal class RelationshipBuilder : BaseBuilder<IDbRelationship>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public RelationshipBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForEditInternal(IDbRelationship relationship, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // Null by default because some paths add nothing, for example when both partner IDs
            // change and Person2ID is nonzero.
            titleNode = null;

            var cRels = relationship.ChildRelationships;

            if (data.IsChanged("Person1ID"))
            {
                // vzťah bol vybraný pred tým, než bol zadaný druhý pol
                if (relationship.Person2ID == 0 && cRels.Count > 0)
                {
                    // títulok historickej položky patrí osobe, ktorej je zadaný vzťah
                    titleNode = CreateOwnerNode(NextDB.DbPersonManager.Get(cRels.Last().PersonId));
                    // Example: Person2ID is 0, two child relationships exist and Person1ID is set
                    // to 5. The title comes from the second child's person, and the entry names
                    // person 5 under "RAP". With Person1ID at 0, the entry is "RSUP" with no name.
                    if (relationship.Person1ID > 0)
                    {
                        // manželka bola vybraná
                        var person = NextDB.DbPersonManager.Get(relationship.Person1ID);
                        // A person that cannot be found adds no entry, but the title set above
                        // stays.
                        if (person != null)
                        {
                            descNode.Add(new TNode("RAP", new UNode(GetTitle(person))));
                        }
                    }
                    else
                    {
                        // manželka nebola vybraná (otvorený vzťah)
                        descNode.Add(new TNode("RSUP"));
                    }
                }
                else
                    if (relationship.Person2ID > 0 && data.IsNotChanged("Person2ID"))
                    {
                        // Example: Person2ID stays 7 while Person1ID goes from 3 to 0. The entry
                        // names the old person 3 under "RDTP", and the title is person 7.
                        if (relationship.Person1ID > 0)
                        {
                            descNode.Add(new TNode("RAS", new UNode(GetTitle(NextDB.DbPersonManager.Get(relationship.Person1ID)))));
                        }
                        else
                        {
                            // nové prázdna hodnota
                            descNode.Add(new TNode("RDTP", new UNode(GetTitle(NextDB.DbPersonManager.Get((int)data.Old["Person1ID"])))));
                        }
                        // titulok je osoba
                        titleNode = CreateOwnerNode(NextDB.DbPersonManager.Get(relationship.Person2ID));
                    }
            }
            else
                if (data.IsChanged("Person2ID"))
                {
                    // vzťah bol vybraný pred tým, než bol zadaný prvý pol
                    if (relationship.Person1ID == 0 && cRels.Count > 0)
                    {
                        // títulok historickej položky patrí osobe, ktorej je zadaný vzťah
                        titleNode = CreateOwnerNode(NextDB.DbPersonManager.Get(cRels.Last().PersonId));
                        // Same logic as the Person1ID branch, with the roles of the two IDs
                        // swapped.
                        if (relationship.Person2ID > 0)
                        {
                            // manžel bol vybraný
                            var person = NextDB.DbPersonManager.Get(relationship.Person2ID);
                            if (person != null)
                            {
                                descNode.Add(new TNode("RAP", new UNode(GetTitle(person))));
                            }
                        }
                        else
                        {
                            // manžel nebol vybraný (otvorený vzťah)
                            descNode.Add(new TNode("RSUP"));
                        }
                    }
                    else
                        if (relationship.Person1ID > 0 && data.IsNotChanged("Person1ID"))
                        {
                            if (relationship.Person2ID > 0)
                            {
                                descNode.Add(new TNode("RAS", new UNode(GetTitle(NextDB.DbPersonManager.Get(relationship.Person2ID)))));
                            }
                            else
                            {
                                // nové prázdna hodnota
                                descNode.Add(new TNode("RDTP", new UNode(GetTitle(NextDB.DbPersonManager.Get((int)data.Old["Person2ID"])))));
                            }

                            // titulok je osoba
                            titleNode = CreateOwnerNode(NextDB.DbPersonManager.Get(relationship.Person1ID));
                        }
                }
                else
                    // zmena povahy vzťahu
                        if (data.IsChanged("Nature"))
                        {
                            // A stored Nature of 0 is reported as RelationshipKnown instead.
                            var rNature = relationship.Nature == 0 ? (short)RelationshipNature.RelationshipKnown : (short)relationship.Nature;
                            var nature = (RelationshipNature)rNature;
                            // Enum.GetName gives the member name, or null when the value has no
                            // named member.
                            var rnStr = Enum.GetName(nature.GetType(), nature);
                            // The member name goes inside an FNode for
                            // LocalizedRelationshipNature, which FunctionMapping names "RN".
                            descNode.Add(new TNode("RSRN", new FNode(Function.LocalizedRelationshipNature, new UNode(rnStr))));
                            titleNode = CreateOwnerNode(relationship);
                        }
                        else
                            // zmena stavu vzťahu
                            if (data.IsChanged("Status"))
                            {
                                // Unlike Nature, a zero Status is not replaced before its name is
                                // looked up.
                                var stat = (RelationshipStatus)(short)relationship.Status;
                                var relStatus = Enum.GetName(stat.GetType(), stat);
                                descNode.Add(new TNode("RSRS", new FNode(Function.LocalizedRelationshipStatus, new UNode(relStatus))));
                                titleNode = CreateOwnerNode(relationship);
                            }
        }
    }
}
