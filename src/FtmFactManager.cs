using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

using System;

namespace FTM.Data
{
    /// <summary>
    /// FTM's implementation of the fact manager. The owner of the facts (a person, or the
    /// DataManager for every fact of the tree) gives the operations as delegates; this class adds
    /// the database fact manager, the tree's cache of fact objects and the copying between
    /// <see cref="FactData"/> and fact rows.
    /// </summary>
    public class FtmFactManager : MyFamily.Shared.FactManager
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
        #endregion
    }
}
