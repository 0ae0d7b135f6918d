/*
 * Builds an ancestor tree from a root person, one generation per recursive step. Each AncestorInfo
 * holds a person, its generation number and one AncestorParentsInfo for each parental relationship
 * that has at least one parent. That entry points to fresh AncestorInfo objects for both partners.
 * Only parents not yet scanned are queued for the next step, and an optional dictionary records,
 * for each queued parent, the child it was reached from.
 */
using System.Collections.Generic;
using System.Linq;
using FTM.Bridge;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Kinship
{
    public class AncestorParentsInfo
    {
        public IRelationship Relationship { get; }

        /// <summary>
        /// Filled from the relationship's Primary partner, with Mother from Secondary; no sex check
        /// is made.
        /// </summary>
        public AncestorInfo Father { get; internal set; } = null;

        public AncestorInfo Mother { get; internal set; } = null;

        public AncestorParentsInfo(IRelationship rel)
        {
            Relationship = rel;
        }
    }

    public class AncestorInfo
    {
        public IPerson Person { get; }

        /// <summary>
        /// 1 for the root and one more per step up; a parent that was already scanned is linked but
        /// never assigned, so it stays 0.
        /// </summary>
        public int Generation { get; internal set; }

        private List<AncestorParentsInfo> _parents;

        /// <summary>
        /// Null, not empty, when no parent entry was appended.
        /// </summary>
        public IReadOnlyCollection<AncestorParentsInfo> Parents => _parents;

        internal AncestorInfo(IPerson root)
        {
            Person = root;
        }

        internal void AppendParentsInfo(AncestorParentsInfo info)
        {
            if (_parents == null)
                _parents = new List<AncestorParentsInfo>();
            _parents.Add(info);
        }
    }

    public class TreeAncestors
    {
        public static AncestorInfo GetAncestors(IPerson root, int maxGenerations, Dictionary<PersonID, PersonID> children)
        {
            AncestorInfo rootInfo = GetPersonInfo(root);
            rootInfo.Generation = 1;
            var generationInfos = new List<AncestorInfo> {rootInfo};
            var storedParents = new HashSet<PersonID>();
            ScanGeneration(generationInfos, maxGenerations, storedParents, children);
            return rootInfo;
        }

        private static AncestorInfo GetPersonInfo(IPerson person)
        {
            if (person == null) return null;
            return new AncestorInfo(person);
        }

        private static void ScanGeneration(List<AncestorInfo> generationInfos, int allowdGenerations, HashSet<PersonID> storedParents, Dictionary<PersonID, PersonID> children)
        {
            // The counter is decremented before scanning, so the tree spans maxGenerations
            // generations counting the root. With 3, the root's parents (2) and grandparents (3)
            // are added, but the grandparents' parents are not looked up; with 1 or less, nothing
            // beyond the root is added.
            allowdGenerations--;
            if (allowdGenerations <= 0) return;
            var buff = new List<AncestorInfo>();
            foreach (AncestorInfo pi in generationInfos)
            {
                // A person is marked before their parents are examined, so a later path back to
                // them links them without scanning them again. Two children in the same step that
                // share a parent both queue that parent, because it is not marked until it is
                // processed.
                storedParents.Add(pi.Person.ID);
                int gen = pi.Generation + 1;
                var rels = pi.Person.GetParents();
                if (rels != null)
                    foreach (var rel in rels)
                    {
                        var p = rel.Primary;
                        var p2 = rel.Secondary;
                        if (p != null || p2 != null)
                        {
                            AncestorParentsInfo parents = new AncestorParentsInfo(rel);
                            pi.AppendParentsInfo(parents);
                            AncestorInfo fatherInfo = GetPersonInfo(p);
                            AncestorInfo motherInfo = GetPersonInfo(p2);
                            parents.Father = fatherInfo;
                            parents.Mother = motherInfo;
                            if (p != null && !storedParents.Contains(p.ID))
                            {
                                fatherInfo.Generation = gen;
                                buff.Add(fatherInfo);
                                if (children != null)
                                {
                                    // When two children reach the same parent, the later write
                                    // wins.
                                    children[p.ID] = pi.Person.ID;
                                }
                            }
                            if (p2 != null && !storedParents.Contains(p2.ID))
                            {
                                motherInfo.Generation = gen;
                                buff.Add(motherInfo);
                                if (children != null)
                                {
                                    children[p2.ID] = pi.Person.ID;
                                }
                            }
                        }
                    }
            }
            ScanGeneration(buff, allowdGenerations, storedParents, children);
        }
    }
}
