/*
 * A person is the hub of the tree: identity (ID, PID, ExternalID), name and sex, the vital facts,
 * a photo, and the links to parents, spouse, relationships and children. Parent couples and
 * partnerships are IRelationship objects. A person may have several of each, and a getter and
 * setter choose the preferred one.
 */
using System.Collections.Generic;
using FTM.Shared;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A person of the tree.</summary>
    public interface IPerson : IIdentifiable<PersonID>, IFactContainer
    {
        /// <summary>The persistent id (Guid) of the person.</summary>
        PersonID PID { get; }
        PersonID ExternalID { get; set; }
        IPersonName Name { get; }
        Sex Sex { get; set; }
        bool IsDead { get; }
        bool HasAttachments { get; }
        IFact Birth { get; }
        IFact Death { get; }
        IFact Marriage { get; }
        IMedia Photo { get; set; }
        IPerson Father { get; }
        IPerson Mother { get; }
        IPerson Spouse { get; set; }

        /// <summary>
        /// Parents come back as relationship objects, not people. GetPreferredParents picks among
        /// them, while Father and Mother give the persons directly.
        /// </summary>
        IList<IRelationship> GetParents();
        IRelationship GetPreferredParents();
        void SetPreferredParents(IRelationship parents);
        IList<IRelationship> GetRelationships(bool sort);
        IRelationship GetRelationship(RelationshipID id);
        IRelationship GetPreferredRelationship();
        void SetPreferredRelationship(IRelationship relationship);
        IRelationship AddRelationship(string role, IPerson person);
        void RemoveRelationship(IRelationship relationship);
        IList<IChild> GetChildren();
        IList<IChild> GetChildren(IRelationship relationship);
        /// <summary>
        /// Of the two AddChild overloads, only the second names the relationship the child joins.
        /// </summary>
        IChild AddChild(IPerson child);
        IChild AddChild(IRelationship relationship, IPerson child);
        string GetAutoReferenceNumber();
        bool FilterMatch(PersonFilterParameters filterParameters);
        bool FilterMatchVital(PersonFilterParameters filterParameters);
    }
}
