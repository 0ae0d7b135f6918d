using System.Collections.Generic;

namespace FTM.Bridge
{
    /// <summary>
    /// The family graph the kinship engine answers from: people, relationships (a couple, or a
    /// single parent, with id 0 for a missing partner) and the children of each relationship.
    /// Ids that a relationship or child link names before the person or relationship itself was
    /// added get their node on first use. Not thread-safe: KinshipManagerBridge locks around it.
    /// </summary>
    internal sealed class KinshipGraph
    {
        internal sealed class PersonNode
        {
            internal readonly int Id;
            /// <summary>Relationships in which the person is a partner.</summary>
            internal readonly List<int> Families = new List<int>(1);
            /// <summary>Relationships in which the person is a child.</summary>
            internal readonly List<int> ParentFamilies = new List<int>(1);

            internal PersonNode(int id)
            {
                Id = id;
            }
        }

        internal sealed class FamilyNode
        {
            internal readonly int Id;
            internal int Partner1, Partner2;
            internal readonly List<int> Children = new List<int>(2);

            internal FamilyNode(int id)
            {
                Id = id;
            }

            internal bool HasPartner(int personId) => personId != 0 && (Partner1 == personId || Partner2 == personId);

            /// <summary>The other partner of <paramref name="personId"/>, 0 if there is none.</summary>
            internal int PartnerOf(int personId) => Partner1 == personId ? Partner2 : Partner2 == personId ? Partner1 : 0;
        }

        private readonly Dictionary<int, PersonNode> _people = new Dictionary<int, PersonNode>();
        private readonly Dictionary<int, FamilyNode> _families = new Dictionary<int, FamilyNode>();

        internal bool Contains(int personId) => _people.ContainsKey(personId);

        internal PersonNode Person(int id)
        {
            PersonNode node;
            return _people.TryGetValue(id, out node) ? node : null;
        }

        internal FamilyNode Family(int id)
        {
            FamilyNode node;
            return _families.TryGetValue(id, out node) ? node : null;
        }

        internal void Clear()
        {
            _people.Clear();
            _families.Clear();
        }

        internal PersonNode AddPerson(int id)
        {
            PersonNode node = Person(id);
            if (node == null && id > 0)
            {
                node = new PersonNode(id);
                _people.Add(id, node);
            }
            return node;
        }

        /// <summary>Drops the person and every link to it; the relationships stay (with the partner slot empty).</summary>
        internal void RemovePerson(int id)
        {
            PersonNode node = Person(id);
            if (node == null)
                return;
            foreach (int famId in node.Families)
            {
                FamilyNode fam = Family(famId);
                if (fam == null) continue;
                if (fam.Partner1 == id) fam.Partner1 = 0;
                if (fam.Partner2 == id) fam.Partner2 = 0;
            }
            foreach (int famId in node.ParentFamilies)
                Family(famId)?.Children.Remove(id);
            _people.Remove(id);
        }

        private FamilyNode AddFamily(int id)
        {
            FamilyNode fam = Family(id);
            if (fam == null && id > 0)
            {
                fam = new FamilyNode(id);
                _families.Add(id, fam);
            }
            return fam;
        }

        /// <summary>Adds the relationship, or sets its partners if it is known already (children kept).</summary>
        internal void SetRelationship(int id, int person1, int person2)
        {
            FamilyNode fam = AddFamily(id);
            if (fam == null)
                return;
            SetPartner(fam, ref fam.Partner1, person1);
            SetPartner(fam, ref fam.Partner2, person2);
        }

        private void SetPartner(FamilyNode fam, ref int slot, int personId)
        {
            if (slot == personId)
                return;
            int old = slot;
            slot = personId;
            if (old != 0 && !fam.HasPartner(old))
                Person(old)?.Families.Remove(fam.Id);
            PersonNode node = AddPerson(personId);
            if (node != null && !node.Families.Contains(fam.Id))
                node.Families.Add(fam.Id);
        }

        /// <summary>Puts the person in the first empty partner slot of the relationship.</summary>
        internal void AddSpouse(int id, int spouseId)
        {
            FamilyNode fam = AddFamily(id);
            if (fam == null || spouseId <= 0 || fam.HasPartner(spouseId))
                return;
            if (fam.Partner1 == 0)
                SetPartner(fam, ref fam.Partner1, spouseId);
            else if (fam.Partner2 == 0)
                SetPartner(fam, ref fam.Partner2, spouseId);
        }

        internal void RemoveRelationship(int id)
        {
            FamilyNode fam = Family(id);
            if (fam == null)
                return;
            Person(fam.Partner1)?.Families.Remove(id);
            Person(fam.Partner2)?.Families.Remove(id);
            foreach (int childId in fam.Children)
                Person(childId)?.ParentFamilies.Remove(id);
            _families.Remove(id);
        }

        internal void AddChild(int id, int childId)
        {
            FamilyNode fam = AddFamily(id);
            PersonNode child = AddPerson(childId);
            if (fam == null || child == null || fam.Children.Contains(childId))
                return;
            fam.Children.Add(childId);
            child.ParentFamilies.Add(id);
        }

        internal void RemoveChild(int id, int childId)
        {
            Family(id)?.Children.Remove(childId);
            Person(childId)?.ParentFamilies.Remove(id);
        }

        /// <summary>A relationship in which both people are children: <paramref name="preferred"/> if it is one, else the first; 0 if none.</summary>
        internal int SharedParentFamily(int personA, int personB, int preferred)
        {
            PersonNode a = Person(personA), b = Person(personB);
            if (a == null || b == null)
                return 0;
            int found = 0;
            foreach (int famId in a.ParentFamilies)
            {
                if (!b.ParentFamilies.Contains(famId)) continue;
                if (famId == preferred) return famId;
                if (found == 0) found = famId;
            }
            return found;
        }
    }
}
