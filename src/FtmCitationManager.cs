/*
 * Base for citation managers scoped to one container record, backed by either a default cache or a
 * supplied one. Count prefers a source count stored on the record and falls back to the derived
 * class's GetCount. FindCitation asks the database citation manager for a matching citation and
 * loads it through the inherited Get.
 */
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    internal abstract class FtmCitationManager<DBT> : CitationManager where DBT : Data.DB.IDbDataObject
    {
        protected BaseManaged23<DBT> _container;
        protected IManagersProvider _managersProvider;

        protected abstract int GetCount();

        public FtmCitationManager(BaseManaged23<DBT> container, IManagersProvider managersProvider)
            : base(CacheFactory.CreateDefaultCache<ICitation>())
        {
            _managersProvider = managersProvider;
            Initialize(container);
        }

        public FtmCitationManager(BaseManaged23<DBT> container, IManagersProvider managersProvider, TaldaTor.Shared.MyCache<ICitation> cache)
            : base(cache)
        {
            _managersProvider = managersProvider;
            Initialize(container);
        }

        /// <summary>
        /// Joins the fact key and the source key with an underscore, so keys A and B give A_B.
        /// </summary>
        internal string GenerateCacheKey(FactID factId, SourceID id)
        {
            return DataManager.GenerateCacheKey(factId) + "_" + DataManager.GenerateCacheKey(id);
        }

        private void Initialize(BaseManaged23<DBT> container)
        {
            _container = container;
        }

        public override int Count
        {
            get
            {
                // Records that implement IDbSourceCounter already carry their count, so GetCount
                // is called only for records that do not.
                if (_container.Record is DB.IDbSourceCounter)
                {
                    return (_container.Record as DB.IDbSourceCounter).SourceCount;
                }
                else
                {
                    return GetCount();
                }
            }
        }

        public override ICitation FindCitation(ICitation testCitation)
        {
            IDbCitationManager dbCitationManager = _managersProvider.NextDB.DbCitationManager;

            // An invalid PID is passed as null, and a missing master source turns all three master
            // arguments into null.
            int citationId = dbCitationManager.FindCitation(
                testCitation.PID.IsValid ? testCitation.PID.ToString() : null,
                testCitation.CitationText,
                testCitation.Location,
                testCitation.Url,
                testCitation.Master?.ToString(),
                testCitation.Master?.PID.ToString(),
                (int?)testCitation.Master?.ID,
                FtmMasterSource.DefaultFormatter);

            // Only a positive id counts as a match; zero or a negative result returns null.
            if (citationId > 0)
            {
                return Get((SourceID)citationId);
            }

            return null;
        }
    }
}
