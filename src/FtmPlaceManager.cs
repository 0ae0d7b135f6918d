/*
 * Manages places, loading and caching place records from the database store and also keeping an
 * in-memory hierarchy of them built from place-authority codes. At construction a background task
 * reads every place in pages of 100 and passes each decoded name to AddLookup. AddLookup fills a
 * name dictionary and adds vertices and parent-to-child edges to a bidirectional graph, with two
 * side indexes by code and by id. DB_PlaceSaved keeps the graph, the name dictionary and the cache
 * in step with records that are saved, changed or removed. Each hierarchy query first calls
 * WaitingWhileGraphgCreated, so it never reads a graph that is still being built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using QuikGraph;

using FTM.Shared;
using FTM.Data.DF;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Translate;
using FTM.Data.NextDB.Migration;
using FTM.Data.NextDB.Managers.Extended;

using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

using FamilyShowObjectData = System.ValueTuple<int, string, System.Collections.Generic.IEnumerable<int>, int, string, string, bool>;


namespace FTM.Data
{
    /// <summary>
    /// Node of the place hierarchy; a vertex with Id 0 is a placeholder made for an authority code
    /// that has no stored place record yet.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Id = {Id}, Code = {Code}")]
    class PlaceVertex
    {
        public PlaceID Id { get; set; } //can be PlaceID(0)
        public int Code { get; set; }   //can be 0; negativs are for mlplaces
    }

    /// <summary>
    /// Edges always run from parent (Source) to child (Target); every edge created in this manager
    /// carries the label 'C'.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Source.Place} -> {Target.Place}")]
    class PlaceEdge : TaggedEdge<PlaceVertex, char>
    {
        public PlaceEdge(PlaceVertex source, PlaceVertex target, char label)
            : base(source, target, label)
        {
        }
    }

    /// <summary>
    /// Bidirectional so that InEdges can find a vertex's parent as cheaply as OutEdges finds its
    /// children.
    /// </summary>
    class PlaceGraph : BidirectionalGraph<PlaceVertex, PlaceEdge>
    {
        public PlaceGraph() : base() { }
        public PlaceGraph(bool allowParallelEdges) : base(allowParallelEdges) { }
        public PlaceGraph(bool allowParallelEdges, int vertexCapacity) : base(allowParallelEdges, vertexCapacity) { }
    }

    public class FtmPlaceManager : PlaceManager, IFtmPlaceManager, IFtmPlaceManagerForReports
    {
        /// <summary>
        /// Stays null when the store was syncing at construction; WaitingWhileGraphgCreated then
        /// builds the lookups synchronously on first use.
        /// </summary>
        Task _creatingGraphTask;
        /// <summary>
        /// Keyed by encoded name with code and coordinates stripped; for a duplicate key the first
        /// id added is kept.
        /// </summary>
        Dictionary<string, PlaceID> _names;
        internal PlaceGraph _graph = new PlaceGraph();
        /// <summary>
        /// Only positive codes are indexed here; several vertices can share one code when different
        /// place records carry the same authority code.
        /// </summary>
        Dictionary<int, List<PlaceVertex>> _verticesByCode = new Dictionary<int, List<PlaceVertex>>();
        /// <summary>
        /// Only vertices with a positive Id are indexed; placeholders (Id 0) are reachable only
        /// through the code index or the graph.
        /// </summary>
        Dictionary<PlaceID, PlaceVertex> _verticesById = new Dictionary<PlaceID, PlaceVertex>();
        /// <summary>
        /// Supplies parent codes for ConnectToParent and the Place objects returned for placeholder
        /// vertices.
        /// </summary>
        PlaceAuthority _pauth = new PlaceAuthority();
        /// <summary>
        /// Updated only through null-conditional calls, so add and delete notices are ignored while
        /// it is null.
        /// </summary>
        PlaceList _defaultSorted;

        IDbPlaceManager _dbPlaceManager;
        IManagersProvider _managersProvider;

        /// <summary>
        /// The save handler is attached before Initialize, so records saved while the background
        /// build runs still reach the lookups once it has finished.
        /// </summary>
        internal FtmPlaceManager(IManagersProvider managersProvider) :
            base(new DFPlaceProvider(managersProvider.NextDB.DbPlaceManager), CacheFactory.CreateDefaultCache<IPlace>())
        {
            _dbPlaceManager = managersProvider.NextDB.DbPlaceManager;
            _managersProvider = managersProvider;
            // Registered through the weak-event helper and removed again in Dispose(true).
            WeakEventManagerHelper.AddHandler<IDbPlaceManager, DataEventArgs>(_dbPlaceManager, nameof(IDbPlaceManager.PlaceSaved), DB_PlaceSaved);
            Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                WeakEventManagerHelper.RemoveHandler<IDbPlaceManager, DataEventArgs>(_dbPlaceManager, nameof(IDbPlaceManager.PlaceSaved), DB_PlaceSaved);
            base.Dispose(disposing);
        }

        public IDbPlaceManager DbManager => _dbPlaceManager;

        /// <summary>
        /// Old values describe the record before the save and new values after it; index 0 holds
        /// the id and index 1 the encoded name. The old entry is removed before the new one is
        /// added, so a renamed or recoded place moves to its new position in the graph.
        /// </summary>
        private void DB_PlaceSaved(object sender, DataEventArgs e)
        {
            (Get((PlaceID)e.Data.ID) as FtmPlace)?.OnRecordSaved(e);

            if (e.OldValues != null)
            {
                int id = (int)e.OldValues[0];
                DeletePlace((PlaceID)id);

                string en = (string)e.OldValues[1] ?? string.Empty; //is actually encoded place name
                if (!string.IsNullOrEmpty(en))
                {
                    PlaceName name = en.DecodePlaceName();
                    // Waits before touching the graph so this handler and the background build
                    // never both change it; if no build was started, this call performs it.
                    WaitingWhileGraphgCreated();
                    RemoveLookup(name, (PlaceID)id);
                }
            }

            if (e.NewValues != null)
            {
                AddPlace((PlaceID)e.Data.ID);

                string en = (string)e.NewValues[1] ?? string.Empty; //is actually encoded place name
                if (!string.IsNullOrEmpty(en))
                {
                    PlaceName name = en.DecodePlaceName();
                    WaitingWhileGraphgCreated();
                    AddLookup(name, (PlaceID)e.Data.ID);
                }
            }

            // No new values means the record was deleted, so its cached object is removed and
            // disposed.
            if (e.NewValues == null)
            {
                // GetCacheKey gives null for invalid ids, in which case nothing is removed.
                string key = Cache != null ? GetCacheKey((PlaceID)e.Data.ID) : null;
                if (key != null)
                {
                    (Cache.Remove(key) as IDisposable)?.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns early while syncing, leaving _creatingGraphTask null.
        /// </summary>
        void Initialize()
        {
            if (_managersProvider.NextDB.Syncing)
                return;

            _creatingGraphTask = Task.Factory.StartNew(() =>
            {
                int objectsCount = DbManager.ObjectsCount;
                _names = new Dictionary<string, PlaceID>(objectsCount);

                // Pages through the store; with 250 objects the ranges start at 0, 100 and 200,
                // each requested with length 100.
                for (int i = 0; i < objectsCount; i+= 100)
                {
                    int len = 100;
                    var list = DbManager.GetRangOfPlaces(i, len);
                    foreach(var it in list)
                    {
                        int id = it.ID;
                        string n = it.Name; //is encoded place name
                        if (!string.IsNullOrEmpty(n))
                        {
                            PlaceName name = n.DecodePlaceName();
                            AddLookup(name, (PlaceID)id);
                        }
                    }
                }
            }).IgnoreExceptions();
        }

        [Obsolete("JALTALOR.XY - need to change 'ID' type to long instead of PlaceID")]
        protected override string GetCacheKey(PlaceID id)
        {
            if (id.IsValid)
                return base.GetCacheKey(id);
            return null;
        }

        [Obsolete("JALTALOR.XY: Should be removed")]
        protected override IList<IPlace> InnerGetAll() => DbManager.GetAll().ToList().ConvertAll<IPlace>(dbPlace => Inflate(dbPlace.ID, dbPlace));

        /// <summary>
        /// Looks the encoded name up in the provider; a missing name raises
        /// ObjectNotFoundException, which is turned into a null result.
        /// </summary>
        public override IPlace Find(IPlaceName name)
        {
            IPlace pl = null;
            if (name != null)
            {
                string encName = name.EncodePlaceName();
                try
                {
                    long id = _dbPlaceManager.PlaceProvider.GetIdByPlaceName(encName);
                    pl = Get((PlaceID)id);           

                    // A code on the requested name must match the stored place: requesting code 5
                    // when the found place has code 7 gives null, while a name with no code
                    // accepts any code.
                    int? cd = name.Code; //convert place authority code
                    if (cd != null)
                    {
                        if (cd != pl.Code)
                            pl = null;
                    }
                }
                catch (DataObjectProvider.ObjectNotFoundException)
                { }
            }
            return pl;
        }

        /// <summary>
        /// Scans through the predicate overload, comparing whole names with Equals rather than
        /// going through the encoded-name lookup.
        /// </summary>
        public IPlace FindExact(IPlaceName name)
        {
            return Find(pl => name.Equals(pl.Name));
        }

        public override int GetReferenceCount(IPlace place)
        {
            return (int)_dbPlaceManager.PlaceProvider.GetCountOfReferencesToPlace(place.ID);
        }

        /// <summary>
        /// With includeChildren the call recurses through GetChildren, collecting references for
        /// the whole subtree below the place.
        /// </summary>
        public override IList<object> GetReferences(IPlace place, bool includeChildren = false)
        {
            var references = new List<object>(GetReferences(place));
            if (includeChildren)
                foreach (var ch in GetChildren(place))
                    references.AddRange(GetReferences(ch, true));
            return references;
        }

        /// <summary>
        /// For an FtmPlace, each referencing fact record is turned into its fact object; facts the
        /// fact manager does not return are dropped.
        /// </summary>
        IEnumerable<object> GetReferences(IPlace place)
        {
            if(place is FtmPlace)
            {
                var dbObjs = ((FtmPlace)place).Record.ReferencingFacts;
                var objs = new List<object>(dbObjs.Count);
                foreach (var dbObject in dbObjs)
                {
                    var obj = _managersProvider.FactManager.Get((FactID)dbObject.ID);
                    if (obj != null)
                        objs.Add(obj);
                }

                return objs;
            }            
            return base.GetReferences(place);
        }

        /// <summary>
        /// Returns null when the store is read-only or the name is null; an existing place with the
        /// same name and code is returned instead of creating a second record.
        /// </summary>
        protected override IPlace InnerCreate(Place data)
        {
            if (_managersProvider.CheckReadOnly())
                return null;

            IPlace pl = null;
            if (!IsEmpty(data))
            {
                pl = Find(data.Name);
                if (pl == null)
                {
                    var dbPlace = _dbPlaceManager.CreatePlace(data.Name);
                    pl = Inflate(dbPlace.ID, dbPlace);
                }
            }
            return pl;
        }

        bool IsEmpty(Place pl)
        {
            if (pl == null)
                return true;
            return pl.Name == null;
        }

        /// <summary>
        /// The returned Place snapshot is taken before removal so the caller still gets its data;
        /// the result is null when read-only or when the store reports the data as unavailable.
        /// </summary>
        protected override Place InnerDelete(IPlace item)
        {
            if (_managersProvider.CheckReadOnly())
                return null;

            Place pl = CreatePlaceFromIPlace(item);
            FtmPlace fpl = (FtmPlace)item;
            try
            {
                _dbPlaceManager.RemoveObject(fpl.Record);
            }
            catch (DataObjectProvider.DataIsNotAvailableException)
            {
                pl = null;
            }

            return pl;
        }
        protected override IPlace InnerGet(PlaceID id)
        {
            IPlace ret = null;
            var dbObj = _dbPlaceManager.Get((int)id);
            if(dbObj != null)
                ret = Inflate(dbObj.ID, dbObj);

            return ret;
        }
        protected override IPlace InnerInflate(PlaceID id, object dbObj)
        {
            return new FtmPlace(_managersProvider, dbObj as IDbPlace);
        }

        void AddPlace(PlaceID id)
        {
            _defaultSorted?.Add(id);
        }

        void DeletePlace(PlaceID id)
        {
            _defaultSorted?.Remove(id);
        }

        /// <summary>
        /// Two names that differ only in code or coordinates share one name key. Any exception
        /// while updating the graph is swallowed, so the name entry can exist without a vertex.
        /// </summary>
        void AddLookup(IPlaceName name, PlaceID id)
        {
            string key = GetCodeAgnosticPlaceName(name).EncodePlaceName();

            if(!_names.ContainsKey(key))
                _names.Add(key, id);

            try
            {
                int code = name.Code.GetValueOrDefault(); //convert place authority code
                PlaceVertex partialMatchVertex;
                var v = FindVertex(code, id, out partialMatchVertex);
                // Lets a real record take over a placeholder: if {Id 0, Code 42} exists as the
                // parent of other places and place 17 with code 42 arrives, the placeholder
                // becomes Id 17 and keeps its edges.
                if (partialMatchVertex != null && partialMatchVertex.Id == 0 && (int)id > 0)
                {
                    partialMatchVertex.Id = id;
                    return;
                }
                if (v == null)
                {
                    v = new PlaceVertex { Id = id, Code = code };
                    AddVertex(v);
                    // Codes 0 and -1 get no parent, so such vertices stay roots.
                    if (code > 0 || code < -1) //valid code or mlplace
                        ConnectToParent(v);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// The vertex always enters the graph; in the code index it is skipped when its Id is
        /// already listed. Dictionary.Add throws for an Id that is already indexed.
        /// </summary>
        void AddVertex(PlaceVertex vertex)
        {
            _graph.AddVertex(vertex);
            if (vertex.Code > 0)
            {
                if (!_verticesByCode.TryGetValue(vertex.Code, out var list))
                {
                    list = new List<PlaceVertex>();
                    _verticesByCode.Add(vertex.Code, list);
                }
                if (list.Any(v => v.Id == vertex.Id))
                    return;
                list.Add(vertex);
            }
            if ((int)vertex.Id > 0)
                _verticesById.Add(vertex.Id, vertex);
        }

        /// <summary>
        /// Returns a fresh empty list on a miss, so callers can iterate or call FirstOrDefault
        /// without a null check.
        /// </summary>
        IList<PlaceVertex> FindVerticesByCode(int code)
        {
            if (_verticesByCode.TryGetValue(code, out var list))
                return list;
            return new List<PlaceVertex>();
        }

        /// <summary>
        /// Positive codes get their parent code from the authority; negative codes point to the
        /// parent's code by negation, so -42 links under 42. A missing parent is created as a
        /// placeholder and linked upward recursively until the parent code is not positive, making
        /// that placeholder a root.
        /// </summary>
        PlaceVertex ConnectToParent(PlaceVertex v)
        {
            int parentCode = v.Code > 0 ? _pauth.GetParentId(v.Code) : -v.Code;
            PlaceVertex p = null;
            if (parentCode > 0)
            {
                if ((p = FindVerticesByCode(parentCode).FirstOrDefault()) == null)
                {
                    p = new PlaceVertex { Code = parentCode };
                    AddVertex(p);
                    ConnectToParent(p);
                }
                _graph.AddEdge(new PlaceEdge(p, v, 'C'));
            }
            return p;
        }

        /// <summary>
        /// Expects at most one parent edge; SingleOrDefault throws if there are more. A placeholder
        /// parent left without children is removed too, repeating upward.
        /// </summary>
        void DisconnectFromParent(PlaceVertex v)
        {
            var e = _graph.InEdges(v).SingleOrDefault();
            if (e != null)
            {
                var p = e.Source;
                _graph.RemoveEdge(e);
                if (_graph.IsOutEdgesEmpty(p) && p.Id == 0)
                {
                    DisconnectFromParent(p);
                    if (p.Code > 0)
                        _verticesByCode.Remove(p.Code);
                    if ((int)p.Id > 0)
                        _verticesById.Remove(p.Id);
                    _graph.RemoveVertex(p);
                }
            }
        }

        /// <summary>
        /// Returns the vertex that matches both code and id. A vertex with the same code but
        /// another id, or the same id but another code, is reported through partialMatchVertex;
        /// when several share the code, the last one in the list is reported.
        /// </summary>
        PlaceVertex FindVertex(int code, PlaceID id, out PlaceVertex partialMatchVertex)
        {
            partialMatchVertex = null;
            PlaceVertex v = null;
            if (code > 0)
            {
                var vs = FindVerticesByCode(code);
                if (vs.Count > 0)
                {
                    foreach (var curVertex in vs)
                    {
                        if (curVertex.Id != id)
                            partialMatchVertex = curVertex;
                        else
                            v = curVertex;
                    }
                }
            }
            // Falls back to the id index for codes that are not indexed (zero or negative) or when
            // no vertex in the code list has this id.
            if (v == null && id.IsValid)
            {
                if (_verticesById.TryGetValue(id, out v))
                {
                    if (v.Code != code)
                    {
                        partialMatchVertex = v;
                        v = null;
                    }
                }
            }
            return v;
        }

        /// <summary>
        /// Removes the name key whatever id it maps to, then the matching vertex; exceptions from
        /// the graph update are swallowed as in AddLookup.
        /// </summary>
        void RemoveLookup(IPlaceName name, PlaceID id)
        {
            string en = GetCodeAgnosticPlaceName(name).EncodePlaceName();
            if (_names.ContainsKey(en))
                _names.Remove(en);

            try
            {
                int code = name.Code.GetValueOrDefault(); //convert place authority code
                PlaceVertex partialMatchVertex;
                var v = FindVertex(code, id, out partialMatchVertex);
                bool doRemove = true;
                if (v != null)
                {
                    // Children must not be orphaned: they are given extra edges to another vertex
                    // with the same code, or else the vertex is kept as a placeholder.
                    if (_graph.OutDegree(v) > 0)
                    {
                        if (partialMatchVertex != null)
                        {
                            foreach (var e in _graph.OutEdges(v).ToArray())
                                _graph.AddEdge(new PlaceEdge(partialMatchVertex, e.Target, 'C'));
                        }
                        else
                        {
                            // The vertex stays in the graph with its edges but no longer stands
                            // for a record, so a later AddLookup with this code can claim it.
                            v.Id = (PlaceID)0;
                            doRemove = false;
                        }
                    }
                    if (doRemove)
                    {
                        DisconnectFromParent(v);
                        if (code > 0 && _verticesByCode.TryGetValue(code, out var codeList))
                        {
                            codeList.Remove(v);
                            if (codeList.Count == 0)
                                _verticesByCode.Remove(code);
                        }
                        _graph.RemoveVertex(v);
                    }
                    // The id index entry goes even when the vertex is kept, because the vertex no
                    // longer carries that id.
                    if (id.IsValid)
                        _verticesById.Remove(id);
                }
            }
            catch
            { }
        }

        public override ICollection<IPlace> GetRootPlaces() => EnumerateRootPlaces().ToList();

        /// <summary>
        /// With no task, builds the lookups on the calling thread from the non-main accessor and
        /// stores a completed task so this runs only once. Otherwise blocks until the background
        /// build ends; a faulted build is swallowed here, so the lookups may be partial.
        /// </summary>
        void WaitingWhileGraphgCreated()
        {
            if(_creatingGraphTask == null)
            {
                _names = new Dictionary<string, PlaceID>(DbManager.ObjectsCount);
                foreach(var dbObj in DbManager.EnumerateAllObjectsUsingNonMainDbAccessor())
                {
                    int id = dbObj.ID;
                    string n = dbObj.Name; //is encoded place name
                    if (!string.IsNullOrEmpty(n))
                    {
                        PlaceName name = n.DecodePlaceName();
                        AddLookup(name, (PlaceID)id);
                    }
                }
                _creatingGraphTask = Task.CompletedTask;
            }

            if (!_creatingGraphTask.IsCompleted)
            {
                try
                {
                    _creatingGraphTask.Wait();
                }
                catch (AggregateException)
                {
                }
            }
        }

        /// <summary>
        /// Deferred iterator: the wait happens on the first MoveNext, not when the method is
        /// called.
        /// </summary>
        public override IEnumerable<IPlace> EnumerateRootPlaces()
        {
            WaitingWhileGraphgCreated();

            // Roots are vertices without a parent edge, including codes 0 and -1 and placeholders
            // at the top of an authority chain.
            var roots = _graph.Vertices.Where(v => _graph.InEdges(v).Count() == 0);
            foreach (var v in roots)
            {
                if (v.Id.IsValid)
                    yield return Get(v.Id); //mlplace or real
                else
                    yield return _pauth.GetPlace(v.Code) ?? new Place(new PlaceName(Properties.Resources.UnknownPlaceName), v.Code, null, null); //real
            }
        }

        /// <summary>
        /// Only positive codes are looked up; any other place reports no children.
        /// </summary>
        public override bool HasChildren(IPlace place)
        {
            if (place.Code != null && place.Code > 0)
            {
                WaitingWhileGraphgCreated();
                PlaceVertex pv;
                var v = FindVertex(place.Code.Value, place.ID, out pv);
                if (v != null)
                    return _graph.OutDegree(v) > 0;
            }
            return false;
        }

        /// <summary>
        /// Children with a positive Id are loaded as stored places and the rest come from the
        /// authority; children that resolve to null are dropped.
        /// </summary>
        public override ICollection<IPlace> GetChildren(IPlace place)
        {
            if (place != null && place.Code != null && place.Code > 0)
            {
                WaitingWhileGraphgCreated();
                PlaceVertex pv;
                var v = FindVertex(place.Code.Value, place.ID, out pv);
                if (v != null)
                    return _graph.OutEdges(v).Select(
                        e => e?.Target?.Id > 0 ?
                        Get(e.Target.Id) :
                        _pauth.GetPlace(e?.Target?.Code ?? 0)).Where(c => c != null).ToList();
            }
            return new List<IPlace>(); //place empty collection
        }

        public override IPlace GetParent(IPlace place)
        {
            IPlace parentPlace = null;
            // Uses the same code ranges as AddLookup, which links only codes above 0 or below -1
            // to a parent.
            if (place.Code != null && (place.Code > 0 || place.Code < -1))
            {
                WaitingWhileGraphgCreated();
                PlaceVertex pv;
                var v = FindVertex(place.Code.Value, place.ID, out pv);
                if (v != null)
                {
                    var e = _graph.InEdges(v).SingleOrDefault();
                    if (e != null)
                    {
                        // A parent with a non-positive Id is a placeholder, so it comes from the
                        // authority rather than the store.
                        if (e.Source.Id <= 0)
                            parentPlace = _pauth.GetPlace(e.Source.Code);
                        else
                            parentPlace = base.Get(e.Source.Id);
                    }
                }
            }
            return parentPlace;
        }

        /// <summary>
        /// Copy with code and coordinates cleared, used to build the name dictionary key.
        /// </summary>
        IPlaceName GetCodeAgnosticPlaceName(IPlaceName name)
        {
            return new PlaceName(name)
            {
                Code = null,
                Latitude = null,
                Longitude = null
            };
        }

        public static Place CreatePlaceFromIPlace(IPlace iPlace)
        {
            return new Place()
            {
                DisplayName = iPlace.DisplayName,
                Name = new PlaceName(iPlace.Name),
                ID = iPlace.ID
            };
        }

        IPlace InflateImpl(IDbPlace dbPlace)
        {
            return Inflate(dbPlace.ID, dbPlace);
        }

        IFtmSortedList<IPlace> _listSortedByName;
        /// <summary>
        /// After the first load the list is reused, and each later call wraps it in a new task;
        /// calls made before the first load finishes each start their own load.
        /// </summary>
        public Task<IFtmSortedList<IPlace>> GetSortedByName()
        {
            if (_listSortedByName != null)
                return Task.Factory.StartNew(() => _listSortedByName);

            return DbManager.GetSortedByName(true).IgnoreExceptions().ContinueWith(
                t =>
                {
                    _listSortedByName = new FtmSortedList<IPlace, IDbPlace>(t.Result, InflateImpl);
                    return _listSortedByName;
                }).IgnoreExceptions();
        }

        public override IEnumerable<int> GetPlacesAssociatedWithPerson(int personID)
        {
            return _dbPlaceManager.GetPlacesAssociatedWithPerson(personID);
        }

        public override bool PersonHasAssociatedPlaces(int personID)
        {
            return _dbPlaceManager.PersonHasAssociatedPlaces(personID);
        }

        /// <summary>
        /// Gives null when the database manager does not implement the report interface.
        /// </summary>
        public IEnumerable<FamilyShowObjectData> GetPlaceDataForPlaceUsageReport(IEnumerable<int> personIds)
        {
            //Get Data From DB
            return (_dbPlaceManager as IDbPlaceManagerForReports)?.GetPlaceDataForPlaceUsageReport(personIds);
        }

        //get lookup of all full place names
        public ILookup<string, PlaceName> GetAllFullPlaceNames()
        {
            // Groups names by their "FN" text, so names that format the same share one key; the
            // query runs in parallel, so order within a group is not fixed.
            var rawPlaceNames = (_dbPlaceManager as IExtendedDbPlaceManager)?.GetAllPlaceNames();

            //Get the placenames
            return rawPlaceNames.AsParallel().Where(rawPlaceName => !string.IsNullOrEmpty(rawPlaceName))
                .Select(rowPlaceName => FtmPlace.GetPlaceNameByRowName(rowPlaceName))
                .ToLookup(placeName => placeName.ToString("FN"), placeName => placeName);
        }
    }
}
