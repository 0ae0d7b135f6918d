using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

using System;
using System.Collections.Generic;
using System.Linq;

namespace FTM.Data
{
    /// <summary>
    /// FTM's implementation of the fact manager. The owner of the facts (a person, or the
    /// DataManager for every fact of the tree) gives the operations as delegates; this class adds
    /// the database fact manager, the tree's cache of fact objects and the copying between
    /// <see cref="FactData"/> and fact rows.
    /// </summary>
    public class FtmFactManager : MyFamily.Shared.FactManager, IFtmFactPrepareManager, IFtmFactManagerForReports
    {
        #region members
        private readonly IDbFactManager _dbManager;
        private readonly IManagersProvider _managersProvider;
        private readonly MyCache<IFact> _factCache;
        #endregion // members

        #region ctor

        /// <summary>
        /// The tree's own fact manager: it owns the cache of fact objects that the owners' managers
        /// share. A derived manager sets the operations (_Create ... _GetCount).
        /// </summary>
        public FtmFactManager(IDbFactManager dbManager, IManagersProvider managersProvider)
        {
            _dbManager = dbManager ?? throw new ArgumentNullException(nameof(dbManager));
            _managersProvider = managersProvider ?? throw new ArgumentNullException(nameof(managersProvider));
            _factCache = CacheFactory.CreateDefaultCache<IFact>();
        }

        /// <summary>
        /// The fact manager of one owner, over the owner's operations. It shares the fact cache of
        /// the provider's (the tree's) fact manager, so an owner and the tree hand out the same fact
        /// objects.
        /// </summary>
        public FtmFactManager(IDbFactManager dbManager,
                              IManagersProvider managersProvider,
                              DelegateCreate createFunc,
                              DelegateDelete deleteFunc,
                              DelegateList listFunc,
                              DelegateGet getFunc,
                              DelegateAttach attachFunc,
                              DelegateDetach detachFunc,
                              DelegateGetPreferred getPreferredFunc,
                              DelegateSetPreferred setPreferredFunc,
                              Func<int> getCount)
        {
            _dbManager = dbManager ?? throw new ArgumentNullException(nameof(dbManager));
            _managersProvider = managersProvider ?? throw new ArgumentNullException(nameof(managersProvider));
            _factCache = (managersProvider.FactManager as FtmFactManager)?.FactCache ?? CacheFactory.CreateDefaultCache<IFact>();

            _Create = createFunc;
            _Delete = deleteFunc;
            _List = listFunc;
            _Get = getFunc;
            _Attach = attachFunc;
            _Detach = detachFunc;
            _GetPreferred = getPreferredFunc;
            _SetPreferred = setPreferredFunc;
            _GetCount = getCount;
        }
        #endregion

        #region properties
        public IDbFactManager DbManager => _dbManager;

        public IManagersProvider ManagersProvider => _managersProvider;

        /// <summary>The fact objects built so far, keyed "Fact:" + the fact id.</summary>
        public MyCache<IFact> FactCache => _factCache;
        #endregion

        #region public methods

        /// <summary>Empties the cache of fact objects.</summary>
        public override void ForceCleanup()
        {
            _factCache.Clear();
            base.ForceCleanup();
        }

        /// <summary>
        /// Writes the text, date, place and privacy of <paramref name="src"/> into the fact row; a
        /// null text, date or place leaves that column as it is. A place that is not stored yet is
        /// created (or found) by its name. The row is not saved here: the caller saves it.
        /// </summary>
        public IDbFact InitializeDbFactByFactData(IDbFact dest, FactData src)
        {
            if (dest == null) throw new ArgumentNullException(nameof(dest));
            if (src == null) return dest;

            if (src.Text != null)
            {
                dest.Text = src.Text.Text;
            }

            if (src.Date != null)
            {
                dest.Date = ((Date)src.Date).EncodeDate();
            }

            if (src.Place != null)
            {
                PlaceID placeID = src.Place.ID;
                if (!placeID.IsValid)
                {
                    placeID = _managersProvider.PlaceManager.Create(src.Place.Name)?.ID ?? PlaceID.None;
                }
                dest.PlaceID = (int)placeID;
            }

            dest.Private = src.IsPrivate;
            return dest;
        }

        /// <summary>
        /// Fills <paramref name="dest"/> from the fact row: id, type, text (null when empty), date,
        /// place (when the row names one), privacy and the preferred flag, so that the data can
        /// make the fact again (undo of a deletion).
        /// </summary>
        public FactData InitializeFactDataByDbFact(FactData dest, IDbFact src)
        {
            if (dest == null) throw new ArgumentNullException(nameof(dest));
            if (src == null) throw new ArgumentNullException(nameof(src));

            dest.ID = (FactID)src.ID;
            dest.Type = new FactTypeData();
            if (src.FactType != null)
            {
                FtmFactTypeManager.InitializeFactTypeDataWithDbFactType(dest.Type, src.FactType);
            }
            else
            {
                dest.Type.ID = (FactTypeID)src.FactTypeId;
            }

            dest.Text = string.IsNullOrEmpty(src.Text) ? null : new Text(src.Text);
            dest.Date = src.Date.DecodeDate();
            if (src.PlaceID > 0)
            {
                dest.Place = _managersProvider.PlaceManager.Get((PlaceID)src.PlaceID);
            }

            dest.IsPrivate = src.Private;
            dest.IsPreferred = src.IsPreferred;
            return dest;
        }

        /// <summary>
        /// Hands <paramref name="boxScope"/> the facts of the people (ids not in the tree are left
        /// out). With <paramref name="addFactsToCache"/> the box holds the people's own fact objects;
        /// otherwise it holds fact objects made apart, which are disposed when boxScope returns.
        /// The box is emptied when boxScope returns.
        /// </summary>
        public void PreparePeopleFactBox(IDictionary<int, IPerson> peopleLookup, IList<int> factTypeIds, bool onlyPreferred,
                                         bool addFactsToCache, Action<IPeoplePreparedFactsBox> boxScope)
        {
            var prepared = new Dictionary<int, IEnumerable<IFact>>();
            foreach (var pair in peopleLookup)
            {
                IDbPerson dbPerson = _managersProvider.NextDB.DbPersonManager.Get(pair.Key);
                if (dbPerson == null) continue;
                IFactContainer owner = pair.Value ?? _managersProvider.PersonManager.Get((PersonID)pair.Key);
                prepared[pair.Key] = PrepareFacts(dbPerson.Facts, factTypeIds, onlyPreferred, dbFact => addFactsToCache
                    ? owner.Facts.Get((FactID)dbFact.ID)
                    : FtmFactInflator.InflateDbFact(_managersProvider, dbFact, dbPerson));
            }
            UseBox(new PeoplePreparedFactsBox(prepared), !addFactsToCache, boxScope);
        }

        /// <summary>The same as <see cref="PreparePeopleFactBox"/>, for the facts of relationships.</summary>
        public void PrepareRelationshipsFactBox(IList<int> relationshipsIds, IList<int> factTypeIds, bool onlyPreferred,
                                                bool addFactsToCache, Action<IRelationShipsPreparedFactsBox> boxScope)
        {
            var prepared = new Dictionary<int, IEnumerable<IFact>>();
            foreach (int id in relationshipsIds)
            {
                IDbRelationship dbRelationship = _managersProvider.NextDB.DbRelationshipManager.Get(id);
                if (dbRelationship == null) continue;
                prepared[id] = PrepareFacts(dbRelationship.Facts, factTypeIds, onlyPreferred, dbFact => addFactsToCache
                    ? ((IFactContainer)_managersProvider.RelationshipManager.Get((RelationshipID)id)).Facts.Get((FactID)dbFact.ID)
                    : FtmFactInflator.InflateDbFact(_managersProvider, dbFact));
            }
            UseBox(new RelationshipsPreparedFactsBox(prepared), !addFactsToCache, boxScope);
        }

        /// <summary>
        /// The people's own facts that no citation documents (only the preferred ones when asked),
        /// each with the person's id.
        /// </summary>
        public IEnumerable<Tuple<int, IFact>> GetPersonFactsForUnDocumentedFactsReport(IEnumerable<int> personIds, bool preferredOnly)
        {
            var result = new List<Tuple<int, IFact>>();
            foreach (int id in personIds)
            {
                IDbPerson dbPerson = _managersProvider.NextDB.DbPersonManager.Get(id);
                if (dbPerson == null) continue;
                IFactContainer person = _managersProvider.PersonManager.Get((PersonID)id);
                foreach (IDbFact dbFact in dbPerson.Facts.Where(f => (!preferredOnly || f.IsPreferred) && f.Sources.Count == 0))
                    result.Add(Tuple.Create(id, person.Facts.Get((FactID)dbFact.ID)));
            }
            return result;
        }
        #endregion

        #region private methods

        /// <summary>The facts of the listed types (every type when the list is null or empty), only the preferred ones when asked.</summary>
        private static IEnumerable<IFact> PrepareFacts(IEnumerable<IDbFact> dbFacts, IList<int> factTypeIds, bool onlyPreferred, Func<IDbFact, IFact> inflate)
        {
            return dbFacts.Where(f => (factTypeIds == null || factTypeIds.Count == 0 || factTypeIds.Contains(f.FactTypeId)) && (!onlyPreferred || f.IsPreferred))
                          .Select(inflate).Where(f => f != null).ToList();
        }

        private static void UseBox<TBox>(TBox box, bool dispose, Action<TBox> boxScope) where TBox : IPreparedBox
        {
            try
            {
                boxScope?.Invoke(box);
            }
            finally
            {
                box.Clear(dispose);
            }
        }
        #endregion
    }
}
