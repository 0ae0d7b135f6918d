/*
 * Connects the data service to a KinshipManagerBridge that does the kinship calculations. Tree
 * edits arrive through the interface methods and go to the bridge as plain int IDs, and each edit
 * clears the small cache of asynchronous results so no answer outlives a change. Calculation
 * methods call the bridge and wrap each KinshipBridge result in a KinshipWrapper bound to the same
 * data service. Methods returning several results hand the bridge a KinshipAdder callback that
 * appends wrappers to a list passed as context. Dispose releases the lock, the bridge and the data
 * service reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FTM.Bridge;
using FTM.Data.Commands.CommandCreators;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using FTM.Shared;
using System.Threading.Tasks;

namespace FTM.Data.Kinship
{
    using Task = System.Threading.Tasks.Task;

    internal class KinshipManagerWrapper : IKinshipBuilder, IDbCallbacks, IDisposable
    {
        #region Local data
        private IDataService _data;
        private KinshipManagerBridge _bridge;
        private KinshipAdder _kinshipHelper;
        private ReaderWriterLockSlim _managerLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Keyed by the ordered (ego, other) pair, so (a, b) and (b, a) are cached separately;
        /// holds running or finished calculation tasks.
        /// </summary>
        private readonly SimpleCache<Tuple<PersonID, PersonID>, Task<IKinship>> _calculationCache = new SimpleCache<Tuple<PersonID, PersonID>, Task<IKinship>>();
        #endregion

        public bool Initializing { get; set; }

        #region Construction/Destruction
        /// <summary>
        /// Serializes access to a CacheDictionary created with capacity 8 by locking on that
        /// dictionary in each operation.
        /// </summary>
        internal class SimpleCache<T1, T2>
        {
            private readonly CacheDictionary<T1, T2> _items;
            private const int MaxCount = 8;
            public SimpleCache()
            {
                _items = new CacheDictionary<T1, T2>(MaxCount);
            }

            public void Add(T1 key, T2 value)
            {
                lock (_items)
                {
                    // Adding a key that is already present replaces its value instead of throwing.
                    if (_items.ContainsKey(key))
                        _items[key] = value;
                    else
                        _items.Add(key, value);
                }
            }

            public T2 Get(T1 key)
            {
                lock (this._items)
                {
                    if (_items.ContainsKey(key))
                        return _items[key];
                }
                // A missing key gives default(T2), which is null for the task values used here.
                return default(T2);
            }

            public void Clear()
            {
                lock (_items)
                    _items.Clear();
            }
        }

        public KinshipManagerWrapper(IDataService data)
        {
            _data = data;
            _bridge = new KinshipManagerBridge(this);
            _kinshipHelper = new KinshipAdder(_data);
        }
        #region IDisposable Support
        private bool _disposedValue; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // The lock is disposed only once and its field nulled, then Clear releases the
                    // bridge and the data service; _disposedValue makes later calls no-ops.
                    if (_managerLock != null)
                    {
                        _managerLock.Dispose();
                        _managerLock = null;
                    }
                    Clear();
                }

                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion

        protected void Clear()
        {
            if (_bridge != null)
            {
                // The bridge is cleared before it is disposed, and the field is nulled so a second
                // Clear skips it.
                _bridge.Clear();
                _bridge.Dispose();
                _bridge = null;
            }
            _data = null;
        }
        #endregion

        internal void AddPersonHelper(int personId)
        {
            AddPerson((PersonID) personId);
        }
        #region Interface implementation
        public PersonSex SexForPerson(int objId)
        {
            // A null data service, people collection or person gives Undetermined, and so does any
            // sex other than male or female.
            var fp = _data?.People?.Get(objId);
            if (fp != null)
                switch (fp.Sex)
                {
                    case Sex.Male: return PersonSex.Male;
                    case Sex.Female: return PersonSex.Female;
                }
            return PersonSex.Undetermined;
        }

        public void AddPerson(PersonID id)
        {
            _bridge.AddPerson((int)id);
            // Any edit can change a cached answer, so the whole cache is dropped rather than just
            // the affected pairs; the other edit methods below do the same.
            ClearLastCalculationCache();
        }

        public void RemovePerson(PersonID id)
        {
            _bridge.RemovePerson((int)id);

            ClearLastCalculationCache();
        }
        public void AddSpouse(RelationshipID relId, PersonID spouseId)
        {
            _bridge.AddSpouse((int) relId, (int) spouseId);

            ClearLastCalculationCache();
        }

        public void AddChild(RelationshipID relId, PersonID childId)
        {
            _bridge.AddChild((int) relId, (int) childId);

            ClearLastCalculationCache();
        }

        public void RemoveChild(RelationshipID relId, PersonID childId)
        {
            _bridge.RemoveChild((int) relId, (int) childId);

            ClearLastCalculationCache();
        }

        public void AddRelationship(RelationshipID relId, PersonID person1, PersonID person2)
        {
            _bridge.AddRelationship((int)relId, (int) person1, (int) person2);

            ClearLastCalculationCache();
        }

        public void RemoveRelationship(RelationshipID relId)
        {
            _bridge.RemoveRelationship((int)relId);

            ClearLastCalculationCache();
        }

        public void UpdateRelationship(RelationshipID relId, PersonID person1, PersonID person2)
        {
            _bridge.UpdateRelationship((int)relId, (int)person1, (int)person2);

            ClearLastCalculationCache();
        }
        #endregion

        #region Enhanced Interface
        internal IKinship CalculateKinship(PersonID ego, PersonID other)
        {
            KinshipBridge kin = _bridge.CalculateKinship((int)ego, (int)other);
            // Null when the bridge finds no kinship between the two people.
            if (kin == null) return null;
            return new KinshipWrapper(kin, _data);
        }

        /// <summary>
        /// A cached task is reused whether it is still running or already finished, including a
        /// finished null result; a cancelled or failed one is calculated again.
        /// </summary>
        internal async Task<IKinship> CalculateKinshipAsync(PersonID ego, PersonID other, CancellationToken cancelToken)
        {
            var cached = _calculationCache.Get(new Tuple<PersonID, PersonID>(ego, other));
            if (cached != null && !cached.IsCanceled && !cached.IsFaulted)
                return await cached;

            // The token only stops the task from starting; CalculateKinship itself never checks
            // it, so a started calculation runs to the end. The new task is cached before it is
            // awaited, so later callers for the same pair share it.
            var newTask = Task.Factory.StartNew(() => { return CalculateKinship(ego, other); }, cancelToken);
            _calculationCache.Add(new Tuple<PersonID, PersonID>(ego, other), newTask);
            return await newTask;
        }

        class KinshipAdder : IAddKinshipCB
        {
            private readonly IDataService _ds;
            internal KinshipAdder(IDataService ds)
            {
                _ds = ds;
            }
            #region IAddKinshipCB members
            /// <summary>
            /// ctx must be the List&lt;IKinship&gt; passed to the bridge; anything else makes the
            /// cast yield null and Add throw.
            /// </summary>
            public void AddKinship(KinshipBridge kin, object ctx)
            {
                (ctx as List<IKinship>).Add(new KinshipWrapper(kin, _ds));
            }
            #endregion
        }

        internal IKinship[] CalculateKinships(PersonID ego, PersonID other)
        {
            List<IKinship> results = new List<IKinship>();
            // The bridge reports each kinship through _kinshipHelper with results as context; the
            // array is a snapshot of what was added by the time the call returns.
            _bridge.CalculateKinshipsForEgoWithOther((int)ego, (int) other, _kinshipHelper, results);
            return results.ToArray();
        }

        internal IKinship[] GetKinshipPath(IKinship kinship, bool includeEgo)
        {
            // Only kinships produced by this wrapper can be walked; any other IKinship gives null.
            KinshipWrapper kw = kinship as KinshipWrapper;
            if (kw == null) return null;
            List<IKinship> results = new List<IKinship>();
            kw.GetKinshipPath(includeEgo, _kinshipHelper, results);
            return results.ToArray();
        }

        internal IKinship[] GetKinshipSteps(IKinship kinship, bool includeEgo)
        {
            KinshipWrapper kw = kinship as KinshipWrapper;
            if (kw == null) return null;
            List<IKinship> results = new List<IKinship>();
            kw.GetKinshipSteps(includeEgo, _kinshipHelper, results);
            return results.ToArray();

        }

        internal object GetKinshipApex(IKinship kinship)
        {
            KinshipWrapper kw = kinship as KinshipWrapper;
            if (kw == null) return null;
            return kw.Apex();
        }

        internal object GetKinshipPivot(IKinship kinship)
        {
            KinshipWrapper kw = kinship as KinshipWrapper;
            if (kw == null) return null;
            return kw.Pivot();
        }

        internal object GetCommonRelative(IKinship kinship)
        {
            KinshipWrapper kw = kinship as KinshipWrapper;
            if (kw == null) return null;
            return kw.CommonRelative();
        }

        internal int GetCanonDegree(IKinship kinship)
        {
            KinshipWrapper kw = kinship as KinshipWrapper;
            // A kinship from elsewhere gives degree 0 rather than an error.
            if (kw == null) return 0;
            return kw.CanonDegree();
        }

        internal int GetCivilDegree(IKinship kinship)
        {
            KinshipWrapper kw = kinship as KinshipWrapper;
            if (kw == null) return 0;
            return kw.CivilDegree();
        }

        internal IKinship GetFurthestDescendant(PersonID ego)
        {
            KinshipBridge kin = _bridge.GetFurthestDescendant((int)ego);
            // Unlike CalculateKinship, a null bridge result is still wrapped, so the returned
            // object is never null.
            return new KinshipWrapper(kin, _data);
        }

        internal IKinship GetFurthestAncestor(PersonID ego)
        {
            KinshipBridge kin = _bridge.GetFurthestAncestor((int)ego);
            return new KinshipWrapper(kin, _data);
        }

        internal int CountGenerations(PersonID ego, bool includeDescendants, bool includeAncestors)
        {
            // Trace with no error: the furthest descendant becomes the new ego, and the generation
            // count of that person's furthest ancestor is added to 1, so a count of 4 returns 5.
            // includeDescendants and includeAncestors are not used on this path.
            int result = 1;
            try
            {
                // If this or any following step throws, the exception is swallowed and the
                // bridge's own CountGenerations is tried; by then ego may already hold the
                // descendant's ID.
                var rootDesc = (KinshipWrapper) GetFurthestDescendant(ego);
                if (rootDesc != null)
                    ego = (PersonID)rootDesc.OtherDesc.objectId;
                var rootAnc = (KinshipWrapper) GetFurthestAncestor(ego);
                if (rootAnc != null)
                    result += rootAnc.CountGenerations();
                return result;
            }
            catch { }
            try
            {
                return _bridge.CountGenerations((int) ego, includeDescendants, includeAncestors);
            }
            catch { }
            // Reached only when both attempts throw, returning 1.
            return result;
        }
        #endregion

        private void ClearLastCalculationCache()
        {
            _calculationCache.Clear();
        }
    }
}
