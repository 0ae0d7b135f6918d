using System;
using System.Collections.Generic;
using FTM.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Bridge
{
    /// <summary>
    /// One kinship: how Other is related to Ego, kept as the path through the family graph that
    /// KinshipManagerBridge found (a snapshot: later changes to the graph do not touch it).
    /// Role has one KinshipRole letter per step: P parent, C child, G sibling (a child of the same
    /// relationship), E spouse; the steps before the last are neutral and the last takes the form
    /// of Other's sex ("PB" parent's brother = uncle, "PGD" parent's sibling's daughter = first
    /// cousin, "EF" spouse's father). Half siblings share one parent only, so that step is written
    /// as parent's child ("PS" parent's son). Ego and Other alike give the empty role.
    /// </summary>
    public sealed class KinshipBridge
    {
        private struct RoleStep
        {
            internal char Letter;
            /// <summary>Index in the path of the person the step reaches.</summary>
            internal int NodeIndex;
            internal int RelationshipId;
        }

        /// <summary>A run of the path between spouse steps: Up parent steps, then Down child steps.</summary>
        private struct Segment
        {
            internal int Start, Up, Down;
        }

        private readonly IDbCallbacks _callbacks;
        private readonly int[] _nodes;
        private readonly KinshipStep[] _steps;
        private RoleStep[] _roleSteps;
        private string _role;

        /// <param name="nodes">The people of the path, Ego first and Other last.</param>
        /// <param name="steps">One step less than nodes: step i leads from nodes[i] to nodes[i + 1].</param>
        internal KinshipBridge(IDbCallbacks callbacks, int[] nodes, KinshipStep[] steps)
        {
            _callbacks = callbacks;
            _nodes = nodes;
            _steps = steps;
        }

        public KinshipObjectInfo Ego => KinshipObjectInfo.ForPerson(_nodes[0]);

        public KinshipObjectInfo Other => KinshipObjectInfo.ForPerson(_nodes[_nodes.Length - 1]);

        /// <summary>The role code of Other seen from Ego; the last letter is male, female or neutral by Other's sex.</summary>
        public string Role
        {
            get
            {
                if (_role == null)
                {
                    var letters = new char[RoleSteps.Length];
                    for (int i = 0; i < letters.Length; i++)
                        letters[i] = RoleSteps[i].Letter;
                    string role = new string(letters);
                    _role = role.Length == 0 ? role : KinshipRole.Genderize(role, SexOf(_nodes[_nodes.Length - 1]));
                }
                return _role;
            }
        }

        private Sex SexOf(int personId)
        {
            switch (_callbacks?.SexForPerson(personId) ?? PersonSex.Undetermined)
            {
                case PersonSex.Male: return Sex.Male;
                case PersonSex.Female: return Sex.Female;
                default: return Sex.Unknown;
            }
        }

        private RoleStep[] RoleSteps
        {
            get
            {
                if (_roleSteps == null)
                {
                    var list = new List<RoleStep>(_steps.Length);
                    for (int i = 0; i < _steps.Length; i++)
                    {
                        KinshipStep s = _steps[i];
                        if (s.Kind == KinshipStepKind.Parent && i + 1 < _steps.Length && _steps[i + 1].SiblingFamily != 0)
                        {
                            // up to the common parents and down to their other child: one sibling step
                            list.Add(new RoleStep { Letter = 'G', NodeIndex = i + 2, RelationshipId = _steps[i + 1].SiblingFamily });
                            i++;
                            continue;
                        }
                        char letter = s.Kind == KinshipStepKind.Parent ? 'P' : s.Kind == KinshipStepKind.Child ? 'C' : 'E';
                        list.Add(new RoleStep { Letter = letter, NodeIndex = i + 1, RelationshipId = s.RelationshipId });
                    }
                    _roleSteps = list.ToArray();
                }
                return _roleSteps;
            }
        }

        private List<Segment> Segments()
        {
            var result = new List<Segment>();
            var seg = new Segment();
            for (int i = 0; i < _steps.Length; i++)
            {
                switch (_steps[i].Kind)
                {
                    case KinshipStepKind.Parent: seg.Up++; break;
                    case KinshipStepKind.Child: seg.Down++; break;
                    default:
                        result.Add(seg);
                        seg = new Segment { Start = i + 1 };
                        break;
                }
            }
            result.Add(seg);
            return result;
        }

        /// <summary>The blood part of the path that rises highest (the first of equals); false for a spouse-only path.</summary>
        private bool TryGetTopSegment(out Segment top)
        {
            top = new Segment();
            bool found = false;
            foreach (Segment seg in Segments())
            {
                if (seg.Up + seg.Down == 0) continue;
                if (!found || seg.Up > top.Up)
                    top = seg;
                found = true;
            }
            return found;
        }

        private int FirstSpouseStep()
        {
            for (int i = 0; i < _steps.Length; i++)
                if (_steps[i].Kind == KinshipStepKind.Spouse)
                    return i;
            return -1;
        }

        /// <summary>
        /// The common ancestor at the top of the path: the couple (relationship) when both lines
        /// come down from the same relationship, otherwise the one common ancestor (half blood, or
        /// the upper end of a direct line). Through a marriage, the top of the blood part that rises
        /// highest; for spouses only, their relationship.
        /// </summary>
        public KinshipObjectInfo Apex()
        {
            if (_steps.Length == 0)
                return Ego;
            Segment seg;
            if (!TryGetTopSegment(out seg))
                return KinshipObjectInfo.ForRelationship(_steps[FirstSpouseStep()].RelationshipId);
            int top = seg.Start + seg.Up;
            if (seg.Up > 0 && seg.Down > 0 && _steps[top].SiblingFamily != 0)
                return KinshipObjectInfo.ForRelationship(_steps[top].SiblingFamily);
            return KinshipObjectInfo.ForPerson(_nodes[top]);
        }

        /// <summary>The person at which the path turns from going up to going down (of a couple apex, the partner the path runs through); none for spouses only.</summary>
        public KinshipObjectInfo Pivot()
        {
            if (_steps.Length == 0)
                return Ego;
            Segment seg;
            if (!TryGetTopSegment(out seg))
                return KinshipObjectInfo.Nothing;
            return KinshipObjectInfo.ForPerson(_nodes[seg.Start + seg.Up]);
        }

        /// <summary>
        /// The relative both are related through: for blood kinship the common ancestor on the path
        /// (as Pivot); through a marriage, the married person between them (the spouse in
        /// "spouse's father", the sibling in "sibling's husband"); none for spouses only.
        /// </summary>
        public KinshipObjectInfo CommonRelative()
        {
            int k = FirstSpouseStep();
            if (k < 0)
                return Pivot();
            if (k > 0)
                return KinshipObjectInfo.ForPerson(_nodes[k]);
            if (k + 1 < _nodes.Length - 1)
                return KinshipObjectInfo.ForPerson(_nodes[k + 1]);
            return KinshipObjectInfo.Nothing;
        }

        /// <summary>Civil (Roman) degree: the generations counted up to the common ancestor and down again (parent 1, sibling 2, uncle 3, first cousin 4); over a marriage the blood parts add up; 0 for spouses and for Ego.</summary>
        public int CivilDegree()
        {
            int degree = 0;
            foreach (Segment seg in Segments())
                degree += seg.Up + seg.Down;
            return degree;
        }

        /// <summary>Canon degree: the generations of the longer line from the common ancestor (parent 1, sibling 1, uncle 2, first cousin 2); the largest blood part over a marriage; 0 for spouses and for Ego.</summary>
        public int CanonDegree()
        {
            int degree = 0;
            foreach (Segment seg in Segments())
                degree = Math.Max(degree, Math.Max(seg.Up, seg.Down));
            return degree;
        }

        /// <summary>How many generations apart Ego and Other are (steps up less steps down, unsigned): 2 for a grandparent or grandchild, 1 for an uncle, 0 for a cousin or spouse.</summary>
        public int CountGenerations()
        {
            int level = 0;
            foreach (KinshipStep s in _steps)
            {
                if (s.Kind == KinshipStepKind.Parent) level++;
                else if (s.Kind == KinshipStepKind.Child) level--;
            }
            return Math.Abs(level);
        }

        /// <summary>
        /// One relationship id per letter of Role: the couple of a spouse step, the relationship the
        /// child belongs to for a parent or child step, the parents' relationship of a sibling step.
        /// </summary>
        public int[] GetRoleRelationshipIds()
        {
            var ids = new int[RoleSteps.Length];
            for (int i = 0; i < ids.Length; i++)
                ids[i] = RoleSteps[i].RelationshipId;
            return ids;
        }

        /// <summary>The kinship of Ego to every person along the path in turn (the common ancestor included), ending with this one.</summary>
        public void GetKinshipPath(bool includeEgo, IAddKinshipCB cb, object ctx)
        {
            for (int i = includeEgo ? 0 : 1; i < _nodes.Length; i++)
                cb.AddKinship(Prefix(i), ctx);
        }

        /// <summary>The kinship of Ego to the person each letter of Role reaches (a sibling step skips the parents), ending with this one.</summary>
        public void GetKinshipSteps(bool includeEgo, IAddKinshipCB cb, object ctx)
        {
            if (includeEgo)
                cb.AddKinship(Prefix(0), ctx);
            foreach (RoleStep rs in RoleSteps)
                cb.AddKinship(Prefix(rs.NodeIndex), ctx);
        }

        /// <summary>The kinship of Ego to the person at index <paramref name="last"/> of the path.</summary>
        private KinshipBridge Prefix(int last)
        {
            if (last == _nodes.Length - 1)
                return this;
            var nodes = new int[last + 1];
            Array.Copy(_nodes, nodes, last + 1);
            var steps = new KinshipStep[last];
            Array.Copy(_steps, steps, last);
            return new KinshipBridge(_callbacks, nodes, steps);
        }

        /// <summary>True when the role goes up only: parent, grandparent, ...</summary>
        public static bool IsAncestor(string role) => IsLine(role, 'P');

        /// <summary>True when the role goes down only: child, grandchild, ...</summary>
        public static bool IsDescendant(string role) => IsLine(role, 'C');

        private static bool IsLine(string role, char neutral)
        {
            if (string.IsNullOrEmpty(role))
                return false;
            foreach (char c in role)
            {
                int i = KinshipRole.Index(c);
                if (i < 0 || KinshipRole.Neutral[i] != neutral)
                    return false;
            }
            return true;
        }
    }
}
