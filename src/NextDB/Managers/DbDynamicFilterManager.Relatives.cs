using System.Collections.Generic;
using System.Linq;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Data;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The persons of colour groups built from a root person, read from the Relationship and
    /// ChildRelationship tables (Person1 of a relationship is the father's slot, Person2 the
    /// mother's).
    /// </summary>
    public partial class DbDynamicFilterManager
    {
        /// <summary>The persons of a group built from its root; null for a filter that is not built from a root.</summary>
        private List<Member> RootGroupMembers(NextDbDynamicFilter filter)
        {
            long root = filter.RootPersonID;
            if (root <= 0) return null;
            GroupType type = MemberType(filter.Type);
            switch (filter.Type)
            {
                case DynamicFilterType.Person:
                    return new List<Member> { new Member(root, type) };
                case DynamicFilterType.Ancestors:
                case DynamicFilterType.Ancestors_DirectLine:
                    return Closure(new[] { root }, ParentsOf).Select(p => new Member(p, type)).ToList();
                case DynamicFilterType.Descendants:
                case DynamicFilterType.Descenders:
                case DynamicFilterType.Descendants_DirectLine:
                    return Closure(new[] { root }, ChildrenOf).Select(p => new Member(p, type)).ToList();
                case DynamicFilterType.AncestorsDescendants:
                    return Closure(new[] { root }, ParentsOf).Concat(Closure(new[] { root }, ChildrenOf))
                        .Select(p => new Member(p, type)).ToList();
                case DynamicFilterType.FourColorAncestors:
                    return FourColorLines(root, false);
                case DynamicFilterType.FourColorAncestorsDescendants:
                    return FourColorLines(root, true);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The four grandparent lines of the root, in the order FF, FM, MF, MM: each holds the
        /// root, the parent and the grandparent of that line and the grandparent's ancestors (with
        /// descendants: also every descendant of those ancestors). A person in two lines stays in
        /// the first.
        /// </summary>
        private List<Member> FourColorLines(long root, bool withDescendants)
        {
            long father, mother;
            PreferredParents(root, out father, out mother);
            var lines = new List<IEnumerable<long>>();
            foreach (long parent in new[] { father, mother })
            {
                long grandfather = 0, grandmother = 0;
                if (parent > 0) PreferredParents(parent, out grandfather, out grandmother);
                foreach (long grandparent in new[] { grandfather, grandmother })
                {
                    var line = new List<long> { root };
                    if (parent > 0) line.Add(parent);
                    if (grandparent > 0)
                    {
                        List<long> ancestors = Closure(new[] { grandparent }, ParentsOf);
                        line.AddRange(ancestors);
                        if (withDescendants) line.AddRange(Closure(ancestors, ChildrenOf));
                    }
                    lines.Add(line);
                }
            }
            return FourColorMembers(lines[0], lines[1], lines[2], lines[3]).ToList();
        }

        /// <summary>The start persons and everyone reached from them by the step, each once, nearest first.</summary>
        private static List<long> Closure(IEnumerable<long> start, System.Func<long, IEnumerable<long>> step)
        {
            var result = new List<long>();
            var seen = new HashSet<long>();
            var queue = new Queue<long>();
            foreach (long id in start)
                if (seen.Add(id)) queue.Enqueue(id);
            while (queue.Count > 0)
            {
                long id = queue.Dequeue();
                result.Add(id);
                foreach (long next in step(id))
                    if (seen.Add(next)) queue.Enqueue(next);
            }
            return result;
        }

        private IEnumerable<long> ParentsOf(long personId)
        {
            var parents = new List<long>();
            using (var cmd = Database.CreateCommand(
                "SELECT r.Person1ID, r.Person2ID FROM [" + NextDbChildRelationshipMetaData.Table.TableName + "] c JOIN [" +
                NextDbRelationshipMetaData.Table.TableName + "] r ON r.ID = c.RelationshipID WHERE c.PersonID = @p0 ORDER BY c.Preferred DESC, c.ID", personId))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    for (int i = 0; i < 2; i++)
                        if (!reader.IsDBNull(i) && reader.GetInt64(i) > 0) parents.Add(reader.GetInt64(i));
            }
            return parents;
        }

        private IEnumerable<long> ChildrenOf(long personId)
        {
            var children = new List<long>();
            using (var cmd = Database.CreateCommand(
                "SELECT c.PersonID FROM [" + NextDbChildRelationshipMetaData.Table.TableName + "] c JOIN [" +
                NextDbRelationshipMetaData.Table.TableName + "] r ON r.ID = c.RelationshipID WHERE (r.Person1ID = @p0 OR r.Person2ID = @p0) AND c.PersonID > 0 ORDER BY c.ID", personId))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read()) children.Add(reader.GetInt64(0));
            return children;
        }

        /// <summary>The father and mother of the person's preferred parents (0 where unknown).</summary>
        private void PreferredParents(long personId, out long father, out long mother)
        {
            father = mother = 0;
            using (var cmd = Database.CreateCommand(
                "SELECT r.Person1ID, r.Person2ID FROM [" + NextDbChildRelationshipMetaData.Table.TableName + "] c JOIN [" +
                NextDbRelationshipMetaData.Table.TableName + "] r ON r.ID = c.RelationshipID WHERE c.PersonID = @p0 ORDER BY c.Preferred DESC, c.ID LIMIT 1", personId))
            using (var reader = cmd.ExecuteReader())
            {
                if (!reader.Read()) return;
                if (!reader.IsDBNull(0)) father = reader.GetInt64(0);
                if (!reader.IsDBNull(1)) mother = reader.GetInt64(1);
            }
        }
    }
}
