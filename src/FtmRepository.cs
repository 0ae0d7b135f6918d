/*
 * Presents a repository row with a guarded, immediately saved Name and a citation view built on
 * first use. The nested manager walks from the repository to its master sources and then to their
 * citation rows. It resolves each row's ID through the tree-wide citation manager, so the objects
 * it returns are the tree's own. Deletes are forwarded there as well, while lookups are limited to
 * rows reachable from this repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// Wraps a stored repository row. Its citations are those of the master sources kept in the
    /// repository.
    /// </summary>
    public class FtmRepository : BaseManaged23<IDbRepository>, IRepository, ICitationContainer
    {
        private readonly IManagersProvider _managersProvider;
        private CitationManager _citations;

        internal FtmRepository(IManagersProvider managersProvider, IDbRepository dbRepository)
            : base(dbRepository)
        {
            _managersProvider = managersProvider;
        }

        RepositoryID IIdentifiable<RepositoryID>.ID => (RepositoryID)ID;

        public string Name
        {
            get => Record.Name;
            set
            {
                // A read-only tree leaves the name untouched. Otherwise the value is set before
                // Record.Save so the saved row carries it.
                if (_managersProvider.CheckReadOnly())
                    return;
                Record.Name = value;
                Record.Save();
            }
        }

        /// <summary>Built on first access.</summary>
        public CitationManager Citations => _citations ?? (_citations = new MyCitationManager(_managersProvider, this));

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _citations?.Dispose();
            base.Dispose(disposing);
        }

        public override string ToString() => Record.Name;

        /// <summary>
        /// The citations of the repository's master sources, as the tree's citation manager hands
        /// them out. Citations are made under a master source, so none is created here.
        /// </summary>
        private class MyCitationManager : CitationManager
        {
            private readonly IManagersProvider _managersProvider;
            private readonly FtmRepository _repository;

            public MyCitationManager(IManagersProvider managersProvider, FtmRepository repository)
                : base(null)
            {
                _managersProvider = managersProvider;
                _repository = repository;
            }

            /// <summary>
            /// Recomputed on each use, so every lookup sees the repository's current master sources
            /// and their citation rows.
            /// </summary>
            private IEnumerable<IDbSource> DbSources =>
                _repository.Record.AssociatedMasterSources.SelectMany(dbMasterSource => dbMasterSource.AssociatedSources);

            protected override ICitation InnerCreate(CitationData data)
            {
                throw new NotSupportedException("A citation is created under its master source, not under a repository.");
            }

            protected override CitationData InnerDelete(ICitation item) => _managersProvider.CitationManager.Delete(item);

            protected override IList<ICitation> InnerGetAll() =>
                DbSources.Select(dbSource => _managersProvider.CitationManager.Get((SourceID)dbSource.ID)).ToList();

            /// <summary>
            /// A membership test comes first. For a repository whose master sources hold citation
            /// rows 4 and 9, ID 9 returns the tree's citation and ID 5 returns null without asking
            /// the tree manager.
            /// </summary>
            protected override ICitation InnerGet(SourceID id) =>
                DbSources.Any(dbSource => dbSource.ID == (int)id) ? _managersProvider.CitationManager.Get(id) : null;

            /// <summary>
            /// dbObj is ignored, and the ID alone resolves the citation through the tree manager.
            /// </summary>
            protected override ICitation InnerInflate(SourceID id, object dbObj) => _managersProvider.CitationManager.Get(id);

            public override ICitation FindCitation(ICitation testCitation)
            {
                // Searches the whole tree first, then keeps the match only when it is one of this
                // repository's citations. Otherwise it returns null, even when a match exists
                // elsewhere.
                ICitation found = _managersProvider.CitationManager.FindCitation(testCitation);
                return found != null && InnerGet(found.ID) != null ? found : null;
            }

            public override IEnumerable<ICitation> GetAssociatedCitations() => InnerGetAll();
        }
    }
}
