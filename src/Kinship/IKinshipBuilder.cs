/*
 * Declares the identifier-only updates a kinship structure takes: adding and removing persons and
 * relationships, and attaching children and spouses to relationships.
 */
#region Using directives

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Kinship
{
    internal interface IKinshipBuilder
    {
        void AddPerson(PersonID id);

        void RemovePerson(PersonID id);

        void AddChild(RelationshipID relId, PersonID childId);

        void RemoveChild(RelationshipID relId, PersonID childId);

        void AddSpouse(RelationshipID relId, PersonID spouseId);

        /// <summary>
        /// Takes both partners at once, unlike AddSpouse, which adds one person.
        /// </summary>
        void AddRelationship(RelationshipID relId, PersonID person1, PersonID person2);

        void RemoveRelationship(RelationshipID relId);

        void UpdateRelationship(RelationshipID relId, PersonID person1, PersonID person2);
    }
}
