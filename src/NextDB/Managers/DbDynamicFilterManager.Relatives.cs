using System.Collections.Generic;
using System.Linq;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Data;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The persons of colour groups built from a root person, and a person's parents (Person1 of
    /// a relationship is the father's slot, Person2 the mother's).
    /// </summary>
    public partial class DbDynamicFilterManager
    {
        /// <summary>The persons of a group built from its root (the person manager walks the families); null for a filter that is not built from a root.</summary>
        private List<Member> RootGroupMembers(NextDbDynamicFilter filter)
        {
            long root = filter.RootPersonID;
            if (root <= 0) return null;
            GroupType type = MemberType(filter.Type);
            DbPersonManager people = Database.DbPersonManagerImpl;
            IEnumerable<int> persons;
            switch (filter.Type)
            {
                case DynamicFilterType.Person:
                    return new List<Member> { new Member(root, type) };
                case DynamicFilterType.Ancestors:
                case DynamicFilterType.Ancestors_DirectLine:
                    persons = people.GetAncestorsByRootPersonId((int)root);
                    break;
                case DynamicFilterType.Descendants:
                case DynamicFilterType.Descenders:
                case DynamicFilterType.Descendants_DirectLine:
                    persons = people.GetDescendantsByRootPersonId((int)root);
                    break;
                case DynamicFilterType.AncestorsDescendants:
                    persons = people.GetAncestorsByRootPersonId((int)root).Concat(people.GetDescendantsByRootPersonId((int)root));
                    break;
                case DynamicFilterType.FourColorAncestors:
                case DynamicFilterType.FourColorAncestorsDescendants:
                    bool withDescendants = filter.Type == DynamicFilterType.FourColorAncestorsDescendants;
                    return FourColorMembers(people.GetFourColorsFFAscendants((int)root, withDescendants).Select(p => (long)p),
                        people.GetFourColorsFMAscendants((int)root, withDescendants).Select(p => (long)p),
                        people.GetFourColorsMFAscendants((int)root, withDescendants).Select(p => (long)p),
                        people.GetFourColorsMMAscendants((int)root, withDescendants).Select(p => (long)p)).ToList();
                default:
                    return null;
            }
            return persons.Select(p => new Member(p, type)).ToList();
        }

        private IEnumerable<long> ParentsOf(long personId) =>
            ParentCouples(personId).SelectMany(c => new[] { c.Key, c.Value }).Where(p => p > 0).ToList();

        /// <summary>The (father, mother) of each of the person's parent families, the preferred first (0 where unknown).</summary>
        private List<KeyValuePair<long, long>> ParentCouples(long personId) =>
            Pairs("SELECT r.Person1ID, r.Person2ID FROM [" + NextDbChildRelationshipMetaData.Table.TableName + "] c JOIN [" +
                  NextDbRelationshipMetaData.Table.TableName + "] r ON r.ID = c.RelationshipID WHERE c.PersonID = @p0 ORDER BY c.Preferred DESC, c.ID", personId);
    }
}
