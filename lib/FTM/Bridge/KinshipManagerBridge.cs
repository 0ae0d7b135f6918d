using System;
using System.Collections.Generic;
using System.Linq;

namespace FTM.Bridge
{
    /// <summary>
    /// The kinship engine: keeps the family graph (people, relationships with up to two partners,
    /// the children of each relationship) in step with the edits it is told of, and answers how
    /// two people are related by breadth-first search over that graph. Blood kinship runs through
    /// the nearest common ancestors (fewest generations up plus down); people without a blood
    /// kinship are searched through at most two marriages (spouse's father, sibling's wife, ...).
    /// All members are safe to call from several threads.
    /// </summary>
    public sealed class KinshipManagerBridge : IDisposable
    {
        /// <summary>The most marriages a kinship path may cross ("spouse's sibling's spouse").</summary>
        private const int MaxMarriages = 2;

        private readonly object _sync = new object();
        private readonly KinshipGraph _graph = new KinshipGraph();
        private IDbCallbacks _callbacks;
        private bool _disposed;

        /// <param name="callbacks">Gives the sex of a person, for the form of a role's last step.</param>
        public KinshipManagerBridge(IDbCallbacks callbacks)
        {
            _callbacks = callbacks;
        }

        #region Graph edits

        public void AddPerson(int personId)
        {
            lock (_sync)
            {
                CheckDisposed();
                _graph.AddPerson(personId);
            }
        }

        public void RemovePerson(int personId)
        {
            lock (_sync)
            {
                CheckDisposed();
                _graph.RemovePerson(personId);
            }
        }

        /// <summary>A relationship with its partners (0 for a missing partner).</summary>
        public void AddRelationship(int relId, int person1, int person2)
        {
            lock (_sync)
            {
                CheckDisposed();
                _graph.SetRelationship(relId, person1, person2);
            }
        }

        /// <summary>Sets the partners of a relationship (as AddRelationship does); its children stay.</summary>
        public void UpdateRelationship(int relId, int person1, int person2) => AddRelationship(relId, person1, person2);

        /// <summary>Drops the relationship with its partner and child links.</summary>
        public void RemoveRelationship(int relId)
        {
            lock (_sync)
            {
                CheckDisposed();
                _graph.RemoveRelationship(relId);
            }
        }

        /// <summary>Puts the person in an empty partner slot of the relationship.</summary>
        public void AddSpouse(int relId, int spouseId)
        {
            lock (_sync)
            {
                CheckDisposed();
                _graph.AddSpouse(relId, spouseId);
            }
        }

        public void AddChild(int relId, int childId)
        {
            lock (_sync)
            {
                CheckDisposed();
                _graph.AddChild(relId, childId);
            }
        }

        public void RemoveChild(int relId, int childId)
        {
            lock (_sync)
            {
                CheckDisposed();
                _graph.RemoveChild(relId, childId);
            }
        }

        /// <summary>Empties the graph.</summary>
        public void Clear()
        {
            lock (_sync)
            {
                CheckDisposed();
                _graph.Clear();
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                if (_disposed)
                    return;
                _graph.Clear();
                _callbacks = null;
                _disposed = true;
            }
        }

        private void CheckDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(KinshipManagerBridge));
        }

        #endregion

        #region Queries

        /// <summary>
        /// The closest kinship of <paramref name="other"/> to <paramref name="ego"/>: their marriage
        /// if they are spouses, else the blood kinship through the nearest common ancestors, else
        /// the shortest kinship through marriages. Null when either is unknown or they are not related.
        /// </summary>
        public KinshipBridge CalculateKinship(int ego, int other)
        {
            List<KinshipBridge> kinships = FindKinships(ego, other);
            return kinships.Count > 0 ? kinships[0] : null;
        }

        /// <summary>
        /// Every kinship of the two, closest first, handed to <paramref name="cb"/>: each marriage
        /// between them, then one blood kinship per common ancestor (couple) that is not above
        /// another common ancestor (double cousins have two); without any of these, the closest
        /// kinship through marriages.
        /// </summary>
        public void CalculateKinshipsForEgoWithOther(int ego, int other, IAddKinshipCB cb, object ctx)
        {
            foreach (KinshipBridge kin in FindKinships(ego, other))
                cb.AddKinship(kin, ctx);
        }

        /// <summary>Ego's kinship to the ancestor the most generations up (the first found of equals); Ego's own kinship (empty role) without ancestors; null for an unknown person.</summary>
        public KinshipBridge GetFurthestAncestor(int ego)
        {
            lock (_sync)
            {
                CheckDisposed();
                return Furthest(ego, true);
            }
        }

        /// <summary>Ego's kinship to the descendant the most generations down; Ego's own kinship without descendants; null for an unknown person.</summary>
        public KinshipBridge GetFurthestDescendant(int ego)
        {
            lock (_sync)
            {
                CheckDisposed();
                return Furthest(ego, false);
            }
        }

        /// <summary>The generations Ego's lines span: 1 for Ego, plus the deepest ancestor line and / or the deepest descendant line; 0 for an unknown person.</summary>
        public int CountGenerations(int ego, bool includeDescendants, bool includeAncestors)
        {
            lock (_sync)
            {
                CheckDisposed();
                if (!_graph.Contains(ego))
                    return 0;
                int count = 1;
                if (includeAncestors)
                    count += Walk(ego, true, null).Values.Max(r => r.Dist);
                if (includeDescendants)
                    count += Walk(ego, false, null).Values.Max(r => r.Dist);
                return count;
            }
        }

        #endregion

        #region Search

        /// <summary>How a breadth-first walk reached a person: its distance and the person and relationship it came from.</summary>
        private struct Reach
        {
            internal int Dist, From, Rel;
        }

        /// <summary>Breadth-first walk from <paramref name="start"/> up to all ancestors or down to all descendants.</summary>
        private Dictionary<int, Reach> Walk(int start, bool up, List<int> order)
        {
            var seen = new Dictionary<int, Reach> { { start, new Reach() } };
            var queue = new Queue<int>();
            queue.Enqueue(start);
            order?.Add(start);
            while (queue.Count > 0)
            {
                int p = queue.Dequeue();
                KinshipGraph.PersonNode node = _graph.Person(p);
                if (node == null)
                    continue;
                int dist = seen[p].Dist + 1;
                foreach (int famId in up ? node.ParentFamilies : node.Families)
                {
                    KinshipGraph.FamilyNode fam = _graph.Family(famId);
                    if (fam == null)
                        continue;
                    if (up)
                    {
                        Reached(fam.Partner1, famId);
                        Reached(fam.Partner2, famId);
                    }
                    else
                    {
                        foreach (int child in fam.Children)
                            Reached(child, famId);
                    }
                }

                void Reached(int q, int famId)
                {
                    if (q <= 0 || seen.ContainsKey(q))
                        return;
                    seen.Add(q, new Reach { Dist = dist, From = p, Rel = famId });
                    queue.Enqueue(q);
                    order?.Add(q);
                }
            }
            return seen;
        }

        private KinshipBridge Furthest(int ego, bool up)
        {
            if (!_graph.Contains(ego))
                return null;
            var order = new List<int>();
            Dictionary<int, Reach> seen = Walk(ego, up, order);
            int furthest = ego;
            foreach (int p in order)
                if (seen[p].Dist > seen[furthest].Dist)
                    furthest = p;

            var nodes = new List<int> { ego };
            var steps = new List<KinshipStep>();
            AppendLine(seen, ego, furthest, up ? KinshipStepKind.Parent : KinshipStepKind.Child, nodes, steps);
            return new KinshipBridge(_callbacks, nodes.ToArray(), steps.ToArray());
        }

        /// <summary>
        /// Appends the walk's line from <paramref name="start"/> to <paramref name="end"/> (each person
        /// after start with the step that reached it) and returns the number of steps.
        /// </summary>
        private static int AppendLine(Dictionary<int, Reach> seen, int start, int end, KinshipStepKind kind, List<int> nodes, List<KinshipStep> steps)
        {
            var chain = new List<int>();
            for (int n = end; n != start; n = seen[n].From)
                chain.Add(n);
            chain.Reverse();
            foreach (int n in chain)
            {
                steps.Add(new KinshipStep(kind, n, seen[n].Rel));
                nodes.Add(n);
            }
            return chain.Count;
        }

        private List<KinshipBridge> FindKinships(int ego, int other)
        {
            var result = new List<KinshipBridge>();
            lock (_sync)
            {
                CheckDisposed();
                KinshipGraph.PersonNode egoNode = _graph.Person(ego);
                if (egoNode == null || !_graph.Contains(other))
                    return result;
                if (ego == other)
                {
                    result.Add(new KinshipBridge(_callbacks, new[] { ego }, new KinshipStep[0]));
                    return result;
                }

                foreach (int famId in egoNode.Families)
                {
                    KinshipGraph.FamilyNode fam = _graph.Family(famId);
                    if (fam != null && fam.PartnerOf(ego) == other)
                        result.Add(new KinshipBridge(_callbacks, new[] { ego, other }, new[] { new KinshipStep(KinshipStepKind.Spouse, other, famId) }));
                }

                AddBloodKinships(ego, other, result);

                if (result.Count == 0)
                {
                    KinshipBridge inLaw = FindThroughMarriages(ego, other);
                    if (inLaw != null)
                        result.Add(inLaw);
                }
            }
            return result;
        }

        /// <summary>
        /// One kinship per nearest common ancestor: a common ancestor none of whose children is a
        /// common ancestor too. The two partners of a couple both lines come down from give one
        /// kinship (apex: their relationship). Closest (fewest generations) first.
        /// </summary>
        private void AddBloodKinships(int ego, int other, List<KinshipBridge> result)
        {
            Dictionary<int, Reach> upEgo = Walk(ego, true, null);
            Dictionary<int, Reach> upOther = Walk(other, true, null);

            var nearest = new List<int>();
            foreach (int a in upEgo.Keys)
            {
                if (upOther.ContainsKey(a) && !HasCommonChild(a, upEgo, upOther))
                    nearest.Add(a);
            }
            nearest.Sort((a, b) =>
            {
                int c = (upEgo[a].Dist + upOther[a].Dist).CompareTo(upEgo[b].Dist + upOther[b].Dist);
                if (c == 0) c = Math.Max(upEgo[a].Dist, upOther[a].Dist).CompareTo(Math.Max(upEgo[b].Dist, upOther[b].Dist));
                return c != 0 ? c : a.CompareTo(b);
            });

            var apexes = new HashSet<long>();
            foreach (int a in nearest)
            {
                var nodes = new List<int> { ego };
                var steps = new List<KinshipStep>();
                int top = AppendLine(upEgo, ego, a, KinshipStepKind.Parent, nodes, steps);
                for (int n = a; n != other; n = upOther[n].From)
                {
                    steps.Add(new KinshipStep(KinshipStepKind.Child, upOther[n].From, upOther[n].Rel));
                    nodes.Add(upOther[n].From);
                }

                KinshipStep[] path = MarkSiblings(nodes, steps);
                // a couple apex is keyed by its relationship (negative), a single ancestor by the person
                long key = top < path.Length && path[top].SiblingFamily != 0 ? -(long)path[top].SiblingFamily : a;
                if (apexes.Add(key))
                    result.Add(new KinshipBridge(_callbacks, nodes.ToArray(), path));
            }
        }

        private bool HasCommonChild(int person, Dictionary<int, Reach> upEgo, Dictionary<int, Reach> upOther)
        {
            foreach (int famId in _graph.Person(person)?.Families ?? new List<int>())
            {
                KinshipGraph.FamilyNode fam = _graph.Family(famId);
                if (fam == null)
                    continue;
                foreach (int child in fam.Children)
                    if (upEgo.ContainsKey(child) && upOther.ContainsKey(child))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Where a blood line turns from up to down, notes whether the people either side of the top
        /// are children of one relationship (full siblings) rather than of the top person only.
        /// </summary>
        private KinshipStep[] MarkSiblings(List<int> nodes, List<KinshipStep> steps)
        {
            KinshipStep[] path = steps.ToArray();
            for (int i = 1; i < path.Length; i++)
            {
                if (path[i - 1].Kind != KinshipStepKind.Parent || path[i].Kind != KinshipStepKind.Child)
                    continue;
                int before = nodes[i - 1], after = nodes[i + 1];
                if (before != after)
                    path[i].SiblingFamily = _graph.SharedParentFamily(before, after, path[i].RelationshipId);
            }
            return path;
        }

        /// <summary>One state of the search through marriages: a person reached going up (still free to go up) or going down.</summary>
        private struct Visit
        {
            internal int Dist;
            internal long PrevKey;
            internal int PrevLayer;
            internal KinshipStepKind Kind;
            internal int Rel;
        }

        private static long Key(int person, bool down) => ((long)person << 1) | (down ? 1L : 0L);

        private static int PersonOf(long key) => (int)(key >> 1);

        /// <summary>
        /// The kinship with the fewest marriages, and then the fewest generations, of paths made of
        /// blood lines (up, then down) joined by marriages. Layer m holds the states reached over m
        /// marriages; within a layer a breadth-first search by generations runs from all its entry
        /// points at once.
        /// </summary>
        private KinshipBridge FindThroughMarriages(int ego, int other)
        {
            var layers = new List<Dictionary<long, Visit>>();
            for (int m = 0; m <= MaxMarriages; m++)
            {
                var visits = new Dictionary<long, Visit>();
                var buckets = new List<List<long>>();
                layers.Add(visits);
                if (m == 0)
                {
                    Relax(visits, buckets, Key(ego, false), new Visit { PrevLayer = -1 });
                }
                else
                {
                    foreach (KeyValuePair<long, Visit> kv in layers[m - 1])
                    {
                        int p = PersonOf(kv.Key);
                        foreach (int famId in _graph.Person(p).Families)
                        {
                            int spouse = _graph.Family(famId)?.PartnerOf(p) ?? 0;
                            if (spouse > 0 && _graph.Contains(spouse))
                                Relax(visits, buckets, Key(spouse, false), new Visit { Dist = kv.Value.Dist, PrevKey = kv.Key, PrevLayer = m - 1, Kind = KinshipStepKind.Spouse, Rel = famId });
                        }
                    }
                }

                for (int d = 0; d < buckets.Count; d++)
                {
                    List<long> bucket = buckets[d];
                    for (int i = 0; i < bucket.Count; i++)
                    {
                        long key = bucket[i];
                        if (visits[key].Dist != d)
                            continue;
                        int p = PersonOf(key);
                        if (p == other)
                            return BuildPath(layers, m, key);
                        KinshipGraph.PersonNode node = _graph.Person(p);
                        if ((key & 1) == 0)
                        {
                            foreach (int famId in node.ParentFamilies)
                            {
                                KinshipGraph.FamilyNode fam = _graph.Family(famId);
                                if (fam == null) continue;
                                foreach (int parent in new[] { fam.Partner1, fam.Partner2 })
                                    if (parent > 0 && _graph.Contains(parent))
                                        Relax(visits, buckets, Key(parent, false), new Visit { Dist = d + 1, PrevKey = key, PrevLayer = m, Kind = KinshipStepKind.Parent, Rel = famId });
                            }
                        }
                        foreach (int famId in node.Families)
                        {
                            KinshipGraph.FamilyNode fam = _graph.Family(famId);
                            if (fam == null) continue;
                            foreach (int child in fam.Children)
                                Relax(visits, buckets, Key(child, true), new Visit { Dist = d + 1, PrevKey = key, PrevLayer = m, Kind = KinshipStepKind.Child, Rel = famId });
                        }
                    }
                }
            }
            return null;
        }

        private static void Relax(Dictionary<long, Visit> visits, List<List<long>> buckets, long key, Visit visit)
        {
            Visit known;
            if (visits.TryGetValue(key, out known) && known.Dist <= visit.Dist)
                return;
            visits[key] = visit;
            while (buckets.Count <= visit.Dist)
                buckets.Add(new List<long>());
            buckets[visit.Dist].Add(key);
        }

        private KinshipBridge BuildPath(List<Dictionary<long, Visit>> layers, int layer, long key)
        {
            var nodes = new List<int>();
            var steps = new List<KinshipStep>();
            while (true)
            {
                Visit v = layers[layer][key];
                nodes.Add(PersonOf(key));
                if (v.PrevLayer < 0)
                    break;
                steps.Add(new KinshipStep(v.Kind, PersonOf(key), v.Rel));
                layer = v.PrevLayer;
                key = v.PrevKey;
            }
            nodes.Reverse();
            steps.Reverse();
            return new KinshipBridge(_callbacks, nodes.ToArray(), MarkSiblings(nodes, steps));
        }

        #endregion
    }
}
