/*
 * Records kinship builder calls as queued operation objects instead of applying them, then replays
 * them in call order against another builder on Commit. It implements the same builder interface,
 * so it accepts the same calls as any other builder. Each operation stores its ids and an Add,
 * Remove or Update tag. Commit calls each operation's Commit, which dispatches on the tag to the
 * matching builder method. Commit empties the queue as it goes, so each recorded call is replayed
 * once.
 */
using TaldaTor.Shared.Interfaces;
using System.Collections.Generic;
using FTM.Shared.Collections;

namespace FTM.Data.Kinship
{
    class KinshipManagerTransaction : IKinshipBuilder
    {
        /// <summary>
        /// Holds pending operations first in, first out, so the target builder sees them in the
        /// order they were recorded; after AddPerson then AddRelationship, the person is added
        /// first.
        /// </summary>
        private Queue<KinshipManagerOperation> _queue = new Queue<KinshipManagerOperation>();

        public KinshipManagerTransaction()
        {
        }

        /// <summary>
        /// Dequeues before applying, so an operation that throws is already gone, while later ones
        /// stay queued for the next Commit. A null manager still drains the queue, because each
        /// operation skips its call on null, which discards the recorded work.
        /// </summary>
        public void Commit(IKinshipBuilder manager)
        {
            while (_queue.Count > 0)
            {
                var operation = _queue.Dequeue();
                operation.Commit(manager);
            }
        }

        #region Manage Children
        /// <summary>
        /// Each public builder method here only enqueues; nothing reaches another builder until
        /// Commit.
        /// </summary>
        public void AddChild(RelationshipID relId, PersonID childId)
        {
            _queue.Enqueue(new ChildKinshipManagerOperation(relId, childId, KinshipManagerOperationType.Add));
        }
        #endregion

        #region Manage Person
        public void AddPerson(PersonID id)
        {
            _queue.Enqueue(new PersonKinshipManagerOperation(id, KinshipManagerOperationType.Add));
        }
        #endregion

        #region Manage Relationships
        public void AddRelationship(RelationshipID relId, PersonID person1, PersonID person2)
        {
            _queue.Enqueue(new RelationshipKinshipManagerOperation(relId, person1, person2, KinshipManagerOperationType.Add));
        }

        public void RemoveChild(RelationshipID relId, PersonID childId)
        {
            _queue.Enqueue(new ChildKinshipManagerOperation(relId, childId, KinshipManagerOperationType.Remove));
        }

        public void RemovePerson(PersonID id)
        {
            _queue.Enqueue(new PersonKinshipManagerOperation(id, KinshipManagerOperationType.Remove));
        }

        public void RemoveRelationship(RelationshipID relId)
        {
            // Remove only passes relId to the builder, so the two person ids given here are not
            // used.
            _queue.Enqueue(new RelationshipKinshipManagerOperation(relId, 0, 0, KinshipManagerOperationType.Remove));
        }

        public void UpdateRelationship(RelationshipID relId, PersonID person1, PersonID person2)
        {
            _queue.Enqueue(new RelationshipKinshipManagerOperation(relId, person1, person2, KinshipManagerOperationType.Update));
        }

        public void AddSpouse(RelationshipID relId, PersonID spouseId)
        {
        }
        #endregion

        private enum KinshipManagerOperationType { Add, Remove, Update};

        /// <summary>
        /// Commit picks Add, Remove or Update from the stored tag. The virtual methods are empty,
        /// so a tag whose method the subclass doesn't override does nothing.
        /// </summary>
        private class KinshipManagerOperation
        {
            private readonly KinshipManagerOperationType _opType;

            protected KinshipManagerOperation(KinshipManagerOperationType opType)
            {
                _opType = opType;
            }

            public void Commit(IKinshipBuilder manager)
            {
                switch (_opType)
                {
                    case KinshipManagerOperationType.Add:
                        Add(manager);
                        break;
                    case KinshipManagerOperationType.Remove:
                        Remove(manager);
                        break;
                    case KinshipManagerOperationType.Update:
                        Update(manager);
                        break;
                }
            }

            protected virtual void Add(IKinshipBuilder manager)
            {
            }

            protected virtual void Remove(IKinshipBuilder manager)
            {
            }

            protected virtual void Update(IKinshipBuilder manager)
            {
            }
        }

        #region ChildKinshipManagerOperation
        /// <summary>
        /// Carries a relationship id and a child id, forwarded to AddChild or RemoveChild on
        /// commit.
        /// </summary>
        private class ChildKinshipManagerOperation : KinshipManagerOperation
        {
            private readonly RelationshipID _relId;
            private readonly PersonID _childId;

            public ChildKinshipManagerOperation(RelationshipID relId, PersonID childId, KinshipManagerOperationType opType) : base(opType)
            {
                _relId = relId;
                _childId = childId;
            }

            protected override void Add(IKinshipBuilder manager)
            {
                // The null check keeps a null manager from throwing; the call is then skipped
                // without notice.
                if (manager != null) manager.AddChild(_relId, _childId);
            }

            protected override void Remove(IKinshipBuilder manager)
            {
                if (manager != null) manager.RemoveChild(_relId, _childId);
            }
        }
        #endregion

        #region PersonKinshipManagerOperation
        /// <summary>
        /// Carries one person id, forwarded to AddPerson or RemovePerson.
        /// </summary>
        private class PersonKinshipManagerOperation : KinshipManagerOperation
        {
            private readonly PersonID _personId;

            public PersonKinshipManagerOperation(PersonID personId, KinshipManagerOperationType opType) : base(opType)
            {
                _personId = personId;
            }

            protected override void Add(IKinshipBuilder manager)
            {
                if (manager != null) manager.AddPerson(_personId);
            }

            protected override void Remove(IKinshipBuilder manager)
            {
                if (manager != null) manager.RemovePerson(_personId);
            }
        }
        #endregion

        #region RelationshipKinshipManagerOperationType
        /// <summary>
        /// The only operation with an Update override. Add and Update forward both person ids,
        /// while Remove forwards only the relationship id.
        /// </summary>
        private class RelationshipKinshipManagerOperation : KinshipManagerOperation
        {
            private readonly RelationshipID _relId;
            private readonly PersonID _personId1;
            private readonly PersonID _personId2;

            public RelationshipKinshipManagerOperation(RelationshipID relId, PersonID person1, PersonID person2, KinshipManagerOperationType opType) : base(opType)
            {
                _relId = relId;
                _personId1 = person1;
                _personId2 = person2;
            }

            protected override void Add(IKinshipBuilder manager)
            {
                if (manager != null) manager.AddRelationship(_relId, _personId1, _personId2);
            }

            protected override void Remove(IKinshipBuilder manager)
            {
                if (manager != null) manager.RemoveRelationship(_relId);
            }

            protected override void Update(IKinshipBuilder manager)
            {
                if (manager != null) manager.UpdateRelationship(_relId, _personId1, _personId2);
            }
        }
        #endregion

    }
}
