using System.Threading;
using System.Threading.Tasks;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>
    /// Kinship questions about the tree (how one person is related to another, the path between
    /// them, the common ancestor, degrees) and the edits that attach or detach spouses and children.
    /// A kinship describes Other as seen from Ego (role "PF": Ego's parent's father).
    /// </summary>
    public interface IKinshipManager
    {
        /// <summary>The closest kinship of <paramref name="other"/> to <paramref name="ego"/>; null when they are not related.</summary>
        IKinship CalculateKinship(PersonID ego, PersonID other);

        Task<IKinship> CalculateKinshipAsync(PersonID ego, PersonID other, CancellationToken cancelToken);

        /// <summary>Every kinship of the two, closest first.</summary>
        IKinship[] CalculateKinships(PersonID ego, PersonID other);

        /// <summary>Ego's kinship to each person along the path of <paramref name="kinship"/>.</summary>
        IKinship[] GetKinshipPath(IKinship kinship, bool includeEgo);

        /// <summary>Ego's kinship to the person each step of the role reaches.</summary>
        IKinship[] GetKinshipSteps(IKinship kinship, bool includeEgo);

        /// <summary>The common ancestor: an IRelationship (a couple) or an IPerson.</summary>
        object GetKinshipApex(IKinship kinship);

        object GetKinshipPivot(IKinship kinship);

        object GetCommonRelative(IKinship kinship);

        int GetCanonDegree(IKinship kinship);

        int GetCivilDegree(IKinship kinship);

        bool IsAncestor(IKinship kinship);

        bool IsDescendant(IKinship kinship);

        int CountGenerations(PersonID ego, bool includeDescendants, bool includeAncestors);

        /// <summary>Puts <paramref name="spouse"/> in the family in the role "H" (primary) or "W" (secondary).</summary>
        IPerson AttachSpouse(string role, IPerson spouse, IRelationship family);

        IPerson DetachSpouse(string role, IRelationship family);

        IChild AttachChild(IPerson child, IRelationship family);

        IPerson DetachChild(IChild child, IRelationship family);
    }
}
