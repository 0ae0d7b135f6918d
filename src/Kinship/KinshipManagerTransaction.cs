/*
 * Records kinship builder calls as queued operations so they can be applied later, in the same
 * order, to another IKinshipBuilder. Each public builder method enqueues one operation object
 * carrying its ids and an Add, Remove or Update tag. Commit then drains the queue first-in
 * first-out, and each operation dispatches on its tag to the matching call on the target.
 * Operations hold only ids, so the target receives the values as they were when each call was
 * recorded.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Kinship {
    // Relationships need to go on our KinshipManager list
    internal class KinshipManagerTransaction : IKinshipBuilder {
        /// <summary>
        /// Pending operations in call order. The queue keeps replay FIFO, so AddPerson(a),
        /// AddPerson(b), AddRelationship(r, a, b) reaches the target as those three calls in that
        /// sequence.
        /// </summary>
        private readonly Queue<KinshipManagerOperation> _queue = new Queue<KinshipManagerOperation>();

        /// <summary>
        /// Tag stored in each operation to choose which virtual hook Commit runs; only the
        /// relationship operation overrides Update.
        /// </summary>
        private enum KinshipManagerOperationType {
            Add,
            Remove,
            Update
        }

        public KinshipManagerTransaction() {
        }

        /// <summary>
        /// Dequeues before applying, so the queue is empty once all operations succeed and a second
        /// Commit does nothing. If an operation throws, it is already removed and the later ones
        /// stay queued. A null manager is tolerated: every operation skips its call, so
        /// Commit(null) just discards the queue.
        /// </summary>
        public void Commit(IKinshipBuilder manager) {
            while (_queue.Count > 0) {
                _queue.Dequeue().Commit(manager);
            }
        }

        public void AddChild(RelationshipID relId, PersonID childId) {
            _queue.Enqueue(new ChildKinshipManagerOperation(relId, childId, KinshipManagerOperationType.Add));
        }

        public void AddPerson(PersonID id) {
            _queue.Enqueue(new PersonKinshipManagerOperation(id, KinshipManagerOperationType.Add));
        }

        public void AddRelationship(RelationshipID relId, PersonID person1, PersonID person2) {
            _queue.Enqueue(new RelationshipKinshipManagerOperation(relId, person1, person2, KinshipManagerOperationType.Add));
        }

        public void RemoveChild(RelationshipID relId, PersonID childId) {
            _queue.Enqueue(new ChildKinshipManagerOperation(relId, childId, KinshipManagerOperationType.Remove));
        }

        public void RemovePerson(PersonID id) {
            _queue.Enqueue(new PersonKinshipManagerOperation(id, KinshipManagerOperationType.Remove));
        }

        public void RemoveRelationship(RelationshipID relId) {
            // Remove forwards only the relationship id, so both person ids are filled with
            // PersonID.None.
            _queue.Enqueue(new RelationshipKinshipManagerOperation(relId, PersonID.None, PersonID.None, KinshipManagerOperationType.Remove));
        }

        public void UpdateRelationship(RelationshipID relId, PersonID person1, PersonID person2) {
            _queue.Enqueue(new RelationshipKinshipManagerOperation(relId, person1, person2, KinshipManagerOperationType.Update));
        }

        public void AddSpouse(RelationshipID relId, PersonID spouseId) {
        }

        /// <summary>
        /// Base for queued operations: Commit switches on the tag captured at construction and
        /// calls Add, Remove or Update. The base hooks do nothing, so a tag whose hook a subclass
        /// does not override is silently ignored when committed.
        /// </summary>
        private class KinshipManagerOperation {
            private readonly KinshipManagerOperationType _opType;

            protected KinshipManagerOperation(KinshipManagerOperationType opType) {
                _opType = opType;
            }

            public void Commit(IKinshipBuilder manager) {
                switch (_opType) {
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

            protected virtual void Add(IKinshipBuilder manager) {
            }

            protected virtual void Remove(IKinshipBuilder manager) {
            }

            protected virtual void Update(IKinshipBuilder manager) {
            }
        }

        /// <summary>
        /// Replays AddChild or RemoveChild for one relationship and child; it has no Update
        /// override.
        /// </summary>
        private class ChildKinshipManagerOperation : KinshipManagerOperation {
            private readonly RelationshipID _relId;
            private readonly PersonID _childId;

            public ChildKinshipManagerOperation(RelationshipID relId, PersonID childId, KinshipManagerOperationType opType)
                : base(opType) {
                _relId = relId;
                _childId = childId;
            }

            protected override void Add(IKinshipBuilder manager) {
                if (manager != null) {
                    manager.AddChild(_relId, _childId);
                }
            }

            protected override void Remove(IKinshipBuilder manager) {
                if (manager != null) {
                    manager.RemoveChild(_relId, _childId);
                }
            }
        }

        /// <summary>
        /// Replays AddPerson or RemovePerson for one person id.
        /// </summary>
        private class PersonKinshipManagerOperation : KinshipManagerOperation {
            private readonly PersonID _personId;

            public PersonKinshipManagerOperation(PersonID personId, KinshipManagerOperationType opType)
                : base(opType) {
                _personId = personId;
            }

            protected override void Add(IKinshipBuilder manager) {
                if (manager != null) {
                    manager.AddPerson(_personId);
                }
            }

            protected override void Remove(IKinshipBuilder manager) {
                if (manager != null) {
                    manager.RemovePerson(_personId);
                }
            }
        }

        /// <summary>
        /// Replays a relationship add, remove or update. Both person ids are kept so that Add and
        /// Update can forward them, while Remove forwards only the relationship id.
        /// </summary>
        private class RelationshipKinshipManagerOperation : KinshipManagerOperation {
            private readonly RelationshipID _relId;
            private readonly PersonID _personId1;
            private readonly PersonID _personId2;

            public RelationshipKinshipManagerOperation(RelationshipID relId, PersonID person1, PersonID person2, KinshipManagerOperationType opType)
                : base(opType) {
                _relId = relId;
                _personId1 = person1;
                _personId2 = person2;
            }

            protected override void Add(IKinshipBuilder manager) {
                if (manager != null) {
                    manager.AddRelationship(_relId, _personId1, _personId2);
                }
            }

            protected override void Remove(IKinshipBuilder manager) {
                if (manager != null) {
                    manager.RemoveRelationship(_relId);
                }
            }

            protected override void Update(IKinshipBuilder manager) {
                if (manager != null) {
                    manager.UpdateRelationship(_relId, _personId1, _personId2);
                }
            }
        }

    }
}
