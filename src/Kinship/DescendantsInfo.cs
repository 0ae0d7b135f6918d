/*
 * Builds a descendant tree from a root person, one generation per recursive step, mirroring the
 * ancestor builder. Every DescendantsInfo is created with one DescendantsRelationshipInfo per
 * relationship of the person, in the order GetSortedRelationships returns, and each entry holds
 * the spouse. Scanning then fills each relationship's child list. Children not yet scanned are
 * queued for the next step, and an optional dictionary maps each queued child to the parent it was
 * reached from.
 */
using System.Collections.Generic;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Kinship
{
    public class DescendantsRelationshipInfo : IDescendantsRelationshipInfo
    {
        public IRelationship Relationship { get; }

        public IPerson Spouse { get; internal set; } = null;

        private List<DescendantsInfo> _children;

        /// <summary>
        /// Null until a child is appended.
        /// </summary>
        public IReadOnlyCollection<IDescendantsInfo> Children => _children;

        public DescendantsRelationshipInfo(IRelationship rel)
        {
            Relationship = rel;
        }

        internal void AppendChildInfo(DescendantsInfo childInfo)
        {
            if (_children == null)
                _children = new List<DescendantsInfo>();
            _children.Add(childInfo);
        }
    }
    internal class DescendantsInfo : IDescendantsInfo
    {
        public IPerson Person { get; }

        private List<DescendantsRelationshipInfo> _rels;
        public int Generation { get; set; }

        /// <summary>
        /// Null when the person has no relationships.
        /// </summary>
        public IReadOnlyCollection<IDescendantsRelationshipInfo> Relationships => _rels;

        internal DescendantsInfo(IPerson root)
        {
            Person = root;
        }

        internal void AppendRelationshipInfo(DescendantsRelationshipInfo info)
        {
            if (_rels == null)
                _rels = new List<DescendantsRelationshipInfo>();
            _rels.Add(info);
        }
    }

    public class TreeDescendants
    {
        public static IDescendantsInfo GetDescendants(IPerson root, int maxGenerations, Dictionary<PersonID, PersonID> parents)
        {
            DescendantsInfo rootInfo = GetPersonInfo(root);
            rootInfo.Generation = 1;
            var generationInfos = new List<DescendantsInfo> {rootInfo};
            var storedChildren = new HashSet<PersonID>();
            ScanGeneration(generationInfos, maxGenerations, storedChildren, parents);
            return rootInfo;
        }

        private static DescendantsInfo GetPersonInfo(IPerson person)
        {
            DescendantsInfo descInfo = new DescendantsInfo(person);
            // Relationships are built eagerly for every child entry, including entries in the last
            // generation whose children are never listed.
            var rels = (person as FtmPerson).GetSortedRelationships();
            foreach (var rel in rels)
            {
                DescendantsRelationshipInfo relInfo = new DescendantsRelationshipInfo(rel);
                descInfo.AppendRelationshipInfo(relInfo);
                relInfo.Spouse = Utils.GetSpouse(person, rel);
            }
            return descInfo;
        }

        private static void ScanGeneration(List<DescendantsInfo> generationInfos, int allowdGenerations, HashSet<PersonID> storedChildren, Dictionary<PersonID, PersonID> parents)
        {
            // Same limit as for ancestors: with maxGenerations 3 the tree holds the root, its
            // children and its grandchildren. The grandchildren's relationships are filled but get
            // no children.
            allowdGenerations--;
            if (allowdGenerations <= 0) return;
            var buff = new List<DescendantsInfo>();
            foreach (var pi in generationInfos)
            {
                storedChildren.Add(pi.Person.ID);
                int gen = pi.Generation + 1;
                if (pi.Relationships != null)
                    foreach (IDescendantsRelationshipInfo relInfo in pi.Relationships)
                    {
                        var children = relInfo.Relationship.GetChildren(true);
                        if (children != null)
                            foreach (var child in children)
                            {
                                DescendantsInfo childInfo = GetPersonInfo(child.Person);
                                // Unlike the ancestor builder, a child already scanned still gets
                                // its generation and is attached; it is only not queued.
                                childInfo.Generation = gen;
                                ((DescendantsRelationshipInfo)relInfo).AppendChildInfo(childInfo);
                                if (!storedChildren.Contains(child.Person.ID))
                                {
                                    buff.Add(childInfo);
                                    if (parents != null)
                                    {
                                        // A child reached through more than one parent keeps the
                                        // last parent written.
                                        parents[childInfo.Person.ID] = pi.Person.ID;
                                    }
                                }
                            }
                    }
            }
            ScanGeneration(buff, allowdGenerations, storedChildren, parents);
        }
    }
}
