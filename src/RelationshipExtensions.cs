/*
 * Detaches a person from a couple or parent relationship and removes the relationship once nothing
 * keeps it in use. Both public methods work inside an FtmTransactionScope that is completed only
 * at the end, and any exception thrown inside is caught and discarded. When a relationship is
 * dissolved, the remaining partner and children first have their preferred relationship or
 * preferred parents moved elsewhere by the private Find helpers; they are then detached and the
 * relationship is deleted.
 */
using System;
using FTM.Data.CommandDescription;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using System.Linq;

namespace FTM.Data
{
    public static class RelationshipExtensions
    {
        public static void DetachSpouse(this IRelationship union, IPerson spouse, IDataService manager)
        {
            // The membership check sits outside the try block, so this InvalidOperationException
            // reaches the caller.
            if (!spouse.Equals(union.Primary) && !spouse.Equals(union.Secondary))
            {
                throw new InvalidOperationException();
            }

            // The role code is H when spouse is the primary partner and W otherwise; the same code
            // is passed to Kinship.DetachSpouse.
            string roleOfSpouse = spouse.Equals(union.Primary) ? "H" : "W";
            try
            {
                using (var scope = new FtmTransactionScope())
                {
                    // A preference pointing at this union is moved to the spouse's first other
                    // relationship, or to null when there is none.
                    if (ID.Get(spouse.GetPreferredRelationship()) == union.ID)
                    {
                        spouse.SetPreferredRelationship(FindNewPreferredSpouse(spouse, union.ID));
                    }

                    IPerson remaining = GetRemainingSpouse(union, spouse);

                    manager.Kinship.DetachSpouse(roleOfSpouse, union);

                    int nChildren = union.GetChildren(true).Count;

                    int nAttachments = union.Facts.Count + (union as INoteContainer).Notes.Count + (union as IMediaContainer).Media.Count;

                    // This reads as (no children and no facts, notes or media) or (one child and
                    // no remaining partner). For example, a childless union holding one fact is
                    // kept, while a union with one child whose other partner is null is dissolved.
                    if (nChildren == 0 && nAttachments == 0 || (nChildren == 1 && remaining == null))
                    {
                        if (remaining != null)
                        {
                            if (ID.Get(remaining.GetPreferredRelationship()) == union.ID)
                            {
                                remaining.SetPreferredRelationship(FindNewPreferredSpouse(remaining, union.ID));
                            }
                            // The remaining partner is detached with the opposite role code, taken
                            // from KinshipRole.ReverseGender.
                            manager.Kinship.DetachSpouse(KinshipRole.ReverseGender(roleOfSpouse), union);
                        }
                        foreach (var child in union.GetChildren(true))
                        {
                            IPerson childPerson = child.Person;
                            if (childPerson != null)
                            {
                                if (ID.Get(childPerson.GetPreferredParents()) == union.ID)
                                {
                                    childPerson.SetPreferredParents(FindNewPreferrredParents(childPerson, union.ID));
                                }
                                // Each child is removed inside an owner-title scope opened with
                                // the detached spouse's name.
                                using(DefaultCommandOwnerTitleScope.OpenPersonScope(spouse.Name))
                                {
                                    union.RemoveChild(childPerson);
                                } 
                            }
                        }
                        manager.Relationships.Delete(union);
                    }
                    scope.Complete();
                }
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Removes child from union, then dissolves the union when it has no notes, facts or media,
        /// no other children, and at most one partner. It returns the child reloaded through
        /// manager.People.Get, whether or not the work inside the try succeeded.
        /// </summary>
        public static IPerson DetachChild(this IRelationship union, IPerson child, IDataService manager)
        {
            try
            {
                using (var scope = new FtmTransactionScope())
                {
                    union.RemoveChild(child);

                    if (!HasAttachments(union) && !HasSiblings(union) && (union.Primary == null || union.Secondary == null))
                    {
                        IPerson remaining = union.Primary == null ? union.Secondary : union.Primary;
                        if ((remaining) != null)
                        {
                            // The role code is H when the remaining partner is Primary and W
                            // otherwise.
                            string roleOfSpouse = remaining.Equals(union.Primary) ? "H" : "W";
                            if (ID.Get(remaining.GetPreferredRelationship()) == union.ID)
                            {
                                remaining.SetPreferredRelationship(FindNewPreferredSpouse(remaining, union.ID));
                            }
                            manager.Kinship.DetachSpouse(roleOfSpouse, union);
                        }

                        foreach (var ch in union.GetChildren(true))
                        {
                            IPerson childPerson = ch.Person;
                            if (childPerson != null)
                            {
                                if (ID.Get(childPerson.GetPreferredParents()) == union.ID)
                                {
                                    childPerson.SetPreferredParents(FindNewPreferrredParents(childPerson, union.ID));
                                }
                                union.RemoveChild(childPerson);
                            }
                        }
                        manager.Relationships.Delete(union);
                    }
                    scope.Complete();
                }
                
            }
            catch (Exception)
            {

            }


            return manager.People.Get(child.ID);
        }

        /// <summary>
        /// Returns the person's first relationship whose ID differs from exclude, or null when
        /// there is none; FindNewPreferrredParents does the same over parent relationships.
        /// </summary>
        private static IRelationship FindNewPreferredSpouse(IPerson person, RelationshipID exclude)
        {
            return person.GetRelationships(false).FirstOrDefault(rel => rel.ID != exclude);
        }

        private static IRelationship FindNewPreferrredParents(IPerson person, RelationshipID exclude)
        {
            return person.GetParents().FirstOrDefault(rel => rel.ID != exclude);
        }

        private static IPerson GetRemainingSpouse(IRelationship r, IPerson exclude)
        {
            // Uses Equals, so the result is Secondary whenever exclude equals Primary.
            return !exclude.Equals(r.Primary) ? r.Primary : r.Secondary;
        }

        private static bool HasAttachments(IRelationship r)
        {
            return (r as INoteContainer).Notes.Count > 0 || r.Facts.Count > 0 || (r as IMediaContainer).Media.Count > 0;
        }

        private static bool HasSiblings(IRelationship r)
        {
            return r.GetChildren(true).Count > 0;
        }
    }
}
