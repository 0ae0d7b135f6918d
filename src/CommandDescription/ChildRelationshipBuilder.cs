/*
 * Builds the history title and description nodes for adding, editing and deleting a child's link
 * to a parent relationship. The base builder calls the three overrides and supplies the database
 * access used to look up people. Each override either sets a title node and a description, or sets
 * the title to null. The description is a template key with the relevant person's title as its
 * argument. Parent IDs above zero mark which parents the relationship actually has.
 */
using System;
using System.Linq;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Data.NextDB.Managers;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.CommandDescription
{
    internal class ChildRelationshipBuilder : BaseBuilder<IDbChildRelationship>,IFtmHistoryCommandDescBuilder
    {
        public ChildRelationshipBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        /// <summary>
        /// Picks the title owner by how complete the relationship is: at least one parent present,
        /// otherwise a sibling, otherwise the child alone.
        /// </summary>
        protected override void GetDescriptionForAddInternal(IDbChildRelationship child, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            var rel = child.Relationship;
            if (rel != null)
            {
                // If either parent ID is set, the child link itself names the owner, and the added
                // child's title fills the template.
                if (rel.Person1ID > 0 || rel.Person2ID > 0)
                {
                    titleNode = CreateOwnerNode(child);
                    descNode = new TNode("CRCC", new UNode(GetTitle(NextDB.DbPersonManager.Get(child.PersonId))));
                    return;
                }
                // With no parents, a relationship holding several children is described from the
                // side of another child that already belongs to it.
                if (rel.ChildRelationships.Count > 1)
                {
                    // Compares references, not IDs, so the first entry that is a different object
                    // from the one being added becomes the title owner.
                    var otherChild = rel.ChildRelationships.FirstOrDefault(sibling => !ReferenceEquals(sibling, child));
                    if (otherChild != null)
                    {
                        titleNode = CreateOwnerNode(otherChild);
                        descNode = new TNode("CRCS", new UNode(GetTitle(NextDB.DbPersonManager.Get(child.PersonId))));
                        return;
                    }
                }
                else
                {
                    // Reached when the relationship has one child or none, so the added child's
                    // own person is the owner.
                    titleNode = CreateOwnerNode(NextDB.DbPersonManager.Get(child.PersonId));
                    descNode = new TNode("CRCP");
                    return;
                }
            }
            // Reached when there is no relationship, or when several child entries exist but none
            // is a different object; both nodes are then null.
            titleNode = null;
            descNode = null;
        }

        /// <summary>
        /// The checks are ordered and each returns at once, so only one change is described:
        /// Nature1 first, then Nature2, then Preferred. Other field changes leave the title null.
        /// </summary>
        protected override void GetDescriptionForEditInternal(IDbChildRelationship child, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            titleNode = null;
            if (child.Relationship != null)
            {
                //changed relationship nature
                if (data.IsChanged("Nature1"))
                {
                    // The nature value is cast through short before it becomes the enum, so its
                    // stored value must fit a short for the cast to map onto a member.
                    ChangeNature((RelationshipNature)(short)child.Nature1, RelationshipPersonReference.Person1,out titleNode);
                    return;
                }

                if (data.IsChanged("Nature2"))
                {
                    ChangeNature((RelationshipNature)(short)child.Nature2, RelationshipPersonReference.Person2, out titleNode);
                    return;
                }

                // Only a change that makes this link preferred is described; clearing the flag
                // produces nothing.
                if (data.IsChanged("Preferred") && child.Preferred)
                {
                    var rel = child.Relationship;
                    // Both parents give a relationship-name argument; with one parent, that
                    // parent's title is used, under a key that differs for Person1 and Person2.
                    if (rel.Person1ID > 0 && rel.Person2ID > 0)
                    {
                        descNode.Add(new TNode("CRSPP", CreateRelationshipNameNode(rel)));
                    }
                    else if (rel.Person1ID > 0)
                    {
                        descNode.Add(new TNode("CRSPF", new UNode(GetTitle(NextDB.DbPersonManager.Get(rel.Person1ID)))));
                    }
                    else if (rel.Person2ID > 0)
                    {
                        descNode.Add(new TNode("CRSPM", new UNode(GetTitle(NextDB.DbPersonManager.Get(rel.Person2ID)))));
                    }
                    // When the relationship has no parent IDs nothing is added, so the title stays
                    // null and no entry is produced.
                    if(!descNode.IsEmpty)
                    {
                        titleNode = CreateOwnerNode(NextDB.DbPersonManager.Get(child.PersonId));
                    }
                    return;
                }


                // Local function that writes into the captured descNode and sets the caller's
                // title through its out parameter, so the caller can return right after it.
                void ChangeNature(RelationshipNature nature, RelationshipPersonReference parentPersonRef, out BaseNode innerTitleNode)
                {
                    // Enum.GetName gives the member name used as the key for localization; a value
                    // with no defined member yields null.
                    var natureDisplayName = Enum.GetName(nature.GetType(), nature);
                    descNode.Add(new TNode("RSRN", new FNode(Function.LocalizedRelationshipNature, new UNode(natureDisplayName))));
                    innerTitleNode = CreateOwnerNode(child, parentPersonRef);
                }
            }            
        }

        /// <summary>
        /// Deletion always yields a description, with the child link as owner and the removed
        /// child's title as the argument.
        /// </summary>
        protected override void GetDescriptionForDeleteInternal(IDbChildRelationship child, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(child);
            descNode = new TNode("CRD", new UNode(GetTitle(NextDB.DbPersonManager.Get(child.PersonId))));
        }

    }
}
