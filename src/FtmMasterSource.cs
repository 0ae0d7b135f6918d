/*
 * Wraps a database master-source record as the application's master source, exposing its fields
 * through IMasterSource, ISource and ITemplatized and writing each change back to the record.
 * Every setter first asks the managers provider whether the data is read-only and quietly does
 * nothing if so. Otherwise it updates Record and calls RecordSave, which saves at once or, while
 * an edit is open, waits until OnEndEdit. Repositories, citations and media are not held here but
 * looked up by ID through the shared provider, and the citation and media managers are created on
 * first access. Formatting goes through a replaceable formatter, and equality uses the record ID.
 */
using System;
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using FTM.Data.NextDB.Sort;
using FTM.Data.Sort;
using System.Threading.Tasks;
using System.Linq;
using FTM.Data.NextDB.Managers;

namespace FTM.Data
{
    class FtmMasterSource : BaseManaged23<IDbMasterSource>, IMasterSource, IIdentifiable<SourceID>, IFactory<IRepository, RepositoryData>,
        IEquatable<IMasterSource>, ISource, IEquatable<ISource>, IFormattableEx, IFormattable, ITemplatized, IMediaContainer, ICitationContainer
    {
        /// <summary>
        /// Created on the first read of IMediaContainer.Media and disposed with this object; it
        /// stays null if media is never requested.
        /// </summary>
        MediaManager _media;
        /// <summary>
        /// Shared entry point to the repository, citation, media and database managers; it also
        /// answers the read-only check that each setter makes first.
        /// </summary>
        IManagersProvider _managersProvider;

        internal FtmMasterSource(IManagersProvider managersProvider, IDbMasterSource dbMasterSource)
            : base(dbMasterSource)
        {
            _managersProvider = managersProvider;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the media manager only when called from Dispose and only if it was ever
        /// created; the citation manager is not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_media != null)
                {
                    if (_media != null)
                    {
                        _media.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// The record argument is not used; the media manager is built from the provider and this
        /// container and reaches the record through the container.
        /// </summary>
        private void InitializeMedia(IDbMasterSource dbObj)
        {
            _media = new MyMediaManager(_managersProvider, this);
        }

        /// <summary>
        /// Set when a change is made while an edit is in progress, so the pending save can be
        /// flushed by OnEndEdit or dropped by OnCancelEdit.
        /// </summary>
        bool _recordDirty;

        /// <summary>
        /// The one save path for all setters. Outside an edit the record is saved at once and the
        /// flag cleared; inside an edit only the flag is set. Example: two setter calls during one
        /// edit lead to a single Record.Save when the edit ends.
        /// </summary>
        private void RecordSave()
        {
            if (_editing) { if (!_recordDirty) { _recordDirty = true; } return; }
            Record.Save();
            _recordDirty = false;
        }

        /// <summary>
        /// Clearing the flag discards the deferred save, so the end of a later edit does not save
        /// because of changes made in the cancelled one.
        /// </summary>
        protected override void OnCancelEdit()
        {
            base.OnCancelEdit();
            _recordDirty = false;
        }

        /// <summary>
        /// RecordSave only saves when _editing is false, so the edit state must already have been
        /// ended by the base call for the deferred save to go through.
        /// </summary>
        protected override void OnEndEdit()
        {
            base.OnEndEdit();
            if (_recordDirty) { RecordSave(); }
        }

        #region IMasterSource Members

        SourceID IMasterSource.PID
        {
            get { return (SourceID)Record.PID; }
        }

        /// <summary>
        /// A RepositoryID of zero or less means no repository is linked. The setter stores 0 for
        /// null, so assigning null makes the getter return null.
        /// </summary>
        IRepository IMasterSource.Repository
        {
            get
            {
                if (Record.RepositoryID > 0)
                    {
                        return _managersProvider.RepositoryManager.Get((RepositoryID)Record.RepositoryID);
                    }

                return null;
            }
            set
            {
                // When the provider reports read-only data, the assignment is dropped without an
                // error; every setter in this class follows this pattern.
                if (_managersProvider.CheckReadOnly()) { return; }

                Record.RepositoryID = value == null ? 0 : (int)value.ID;
                RecordSave();
            }
        }

        string IMasterSource.Title
        {
            get { return Record.Title; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }

                Record.Title = value;
                RecordSave();
            }
        }

        string IMasterSource.Author
        {
            get { return Record.Author; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }

                Record.Author = value;
                RecordSave();
            }
        }

        string IMasterSource.PublisherName
        {
            get { return Record.PublisherName; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }

                Record.PublisherName = value;
                RecordSave();
            }
        }

        string IMasterSource.PublisherLocation
        {
            get { return Record.PublisherLocation; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }

                Record.PublisherLocation = value;
                RecordSave();
            }
        }

        string IMasterSource.PublishDate
        {
            get { return Record.PublishDate; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }

                Record.PublishDate = value;
                RecordSave();
            }
        }

        string IMasterSource.CallNumber
        {
            get { return Record.CallNumber; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }

                Record.CallNumber = value;
                RecordSave();
            }
        }

        string IMasterSource.Comment
        {
            get { return Record.Comments; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }

                Record.Comments = value;
                RecordSave();
            }
        }

        /// <summary>
        /// Creates a repository from the data and links this source to it in one step. It returns
        /// null without creating anything when the data is read-only or DbRepositoryManager reports
        /// the data as empty. Otherwise the new repository's ID goes into RepositoryID and is
        /// saved, or the save waits if an edit is open.
        /// </summary>
        IRepository IFactory<IRepository, RepositoryData>.Create(RepositoryData data)
        {
            if (_managersProvider.CheckReadOnly()) { return null; }
            if (!DbRepositoryManager.RepositoryDataIsEmpty(data))
            {
                    var repos = _managersProvider.RepositoryManager.Create(data);
                    Record.RepositoryID = (int)repos.ID;
                    RecordSave();
                    return repos;
            }

            return null;
        }

        #endregion
        #region IMediaContainer Members

        /// <summary>
        /// Builds the media manager on first access and returns the same instance afterwards.
        /// </summary>
        MediaManager IMediaContainer.Media
        {
            get
            {
                if (_media == null)
                {
                    InitializeMedia(Record);
                }

                return _media;
            }
        }

        #endregion
        #region IFormatContainer Members

        /// <summary>
        /// Formatter used by every ToString overload; it starts as the shared DefaultFormatter and
        /// can be replaced through IFormattableEx.Formatter.
        /// </summary>
        TaldaTor.Shared.FormatInfo _formatter = DefaultFormatter;

        #endregion
        #region MyCitationManager

        /// <summary>
        /// Citation collection for this master source. Counts and lists come from the record's
        /// AssociatedSources, while creating, deleting and looking up citations go through the
        /// provider's global citation manager.
        /// </summary>
        class MyCitationManager : CitationManager, ISortedCitation
        {
            FtmMasterSource _ms;
            IManagersProvider _managersProvider;

            /// <summary>
            /// The base is given null; the owning master source is kept in _ms and supplies the
            /// record that the overrides read.
            /// </summary>
            public MyCitationManager(IManagersProvider managersProvider, FtmMasterSource ms)
                : base(null)
            {
                _managersProvider = managersProvider;
                Initialize(ms);
            }

            /// <summary>
            /// Wraps a raw database object as a citation; an object that is not an IDbSource
            /// reaches the constructor as null.
            /// </summary>
            protected override TaldaTor.Shared.Interfaces.ICitation InnerInflate(TaldaTor.Shared.Interfaces.SourceID id, object dbObj)
            {
                return new FtmSourceCitation(_managersProvider, dbObj as IDbSource);
            }

            private void Initialize(FtmMasterSource ms)
            {
                _ms = ms;
            }

            public override int Count
            {
                get { return _ms.Record.AssociatedSources.Count; }
            }

            /// <summary>
            /// Writes the owner's ID into the data so the new citation belongs to this master
            /// source; returns null when the data is read-only.
            /// </summary>
            protected override TaldaTor.Shared.Interfaces.ICitation InnerCreate(CitationData data)
            {
                if (_managersProvider.CheckReadOnly()) { return null; }
                data.MasterSourceID = _ms.ID;
                return _managersProvider.CitationManager.Create(data);
            }

            protected override CitationData InnerDelete(TaldaTor.Shared.Interfaces.ICitation item)
            {
                if (_managersProvider.CheckReadOnly()) { return null; }
                return _managersProvider.CitationManager.Delete(item);
            }

            /// <summary>
            /// Copies the associated records into a list, then resolves each one by ID through the
            /// global citation manager, so the items returned are that manager's instances.
            /// </summary>
            protected override System.Collections.Generic.IList<TaldaTor.Shared.Interfaces.ICitation> InnerGetAll()
            {
                return new System.Collections.Generic.List<IDbSource>(_ms.Record.AssociatedSources).ConvertAll<TaldaTor.Shared.Interfaces.ICitation>(
                    (IDbSource dbSource) => _managersProvider.CitationManager.Get((SourceID)dbSource.ID));
            }

            protected override TaldaTor.Shared.Interfaces.ICitation InnerGet(SourceID id)
            {
                return _managersProvider.CitationManager.Get(id);
            }

            /// <summary>
            /// Attach and Detach only change the citation's Master link and return the same item;
            /// both return null when the data is read-only.
            /// </summary>
            public override TaldaTor.Shared.Interfaces.ICitation Attach(TaldaTor.Shared.Interfaces.ICitation item)
            {
                if (_managersProvider.CheckReadOnly()) { return null; }
                item.Master = _ms;
                return item;
            }

            public override TaldaTor.Shared.Interfaces.ICitation Detach(TaldaTor.Shared.Interfaces.ICitation item)
            {
                if (_managersProvider.CheckReadOnly()) { return null; }
                item.Master = null;
                return item;
            }

            TaldaTor.Shared.Interfaces.ICitation InflateImpl(IDbSource citation)
            {
                return base.Inflate((SourceID)citation.ID, citation);
            }

            #region ISortedCitation Members

            /// <summary>
            /// Builds the sorted list in the database layer and wraps the result. The continuation
            /// runs only if that task completes successfully; if it faults or is cancelled, the
            /// returned task ends cancelled and produces no list.
            /// </summary>
            public Task<IFtmCitationTextSortedList> CreatePreparedCitationSortedList(
                System.Collections.Generic.IDictionary<int, string> preparedData)
            {
                return TaldaTor.Shared.TaskExtensions.IgnoreExceptions(_managersProvider.NextDB.DbCitationManager.CreatePrepareCitationSortedList(preparedData))
                    .ContinueWith((t) => (IFtmCitationTextSortedList)new FtmCitationTextSortedList(t.Result), TaskContinuationOptions.OnlyOnRanToCompletion);

            }

            /// <summary>
            /// Unlike InnerGetAll, each associated record is inflated through the base class, which
            /// is given the loaded database object along with its ID.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<TaldaTor.Shared.Interfaces.ICitation> GetAssociatedCitations()
            {
                return (_ms.Record.AssociatedSources.ToList<IDbSource>()).ConvertAll<TaldaTor.Shared.Interfaces.ICitation>(
                    (dbs) => base.Inflate((SourceID)dbs.ID, dbs));
            }

            /// <summary>
            /// Looks for an existing citation that matches the test citation's fields. The PID is
            /// passed only when it is valid, and the master's text, PID and ID are passed as null
            /// when the test citation has no master. A record ID above zero counts as a match and
            /// is fetched through the base Get; any other result gives null.
            /// </summary>
            public override TaldaTor.Shared.Interfaces.ICitation FindCitation(
                TaldaTor.Shared.Interfaces.ICitation testCitation)
            {
                var db = _managersProvider.NextDB.DbCitationManager;
                int recId = db.FindCitation(
                    testCitation.PID.IsValid ? testCitation.PID.ToString() : null,
                    testCitation.CitationText,
                    testCitation.Location,
                    testCitation.Url,
                    testCitation.Master?.ToString(),
                    testCitation.Master?.PID.ToString(),
                    (int?)testCitation.Master?.ID,
                    FtmMasterSource.DefaultFormatter);

                if (recId > 0)
                    {
                        return base.Get((SourceID)recId);
                    }
                return null;
            }

            #endregion

        }

        #endregion

        /// <summary>
        /// Media manager for a master source; its counts come from the record's media counter and
        /// do not require loading the media.
        /// </summary>
        private class MyMediaManager : FtmMediaManager<IDbMasterSource>
        {
            internal MyMediaManager(IManagersProvider managersProvider, BaseManaged23<IDbMasterSource> container)
                : base(managersProvider, container)
            {
            }

            /// <summary>
            /// Starts from the base list of media linked to this source. With deep set, it also
            /// adds the media files of each associated citation, each fetched by ID from the global
            /// media manager. Citations with no media files add nothing.
            /// </summary>
            [Obsolete("GetAll should be removed")]
            protected override System.Collections.Generic.IList<TaldaTor.Shared.Interfaces.IMedia> InnerGetAll(bool deep)
            {
                System.Collections.Generic.List<TaldaTor.Shared.Interfaces.IMedia> list = new System.Collections.Generic.List<TaldaTor.Shared.Interfaces.IMedia>(
                base.InnerGetAll());

                if (deep)
                {
                    foreach (IDbSource cd in _container.Record.AssociatedSources)
                    {
                        System.Collections.Generic.List<IDbMediaFile> mediaFiles = new System.Collections.Generic.List<IDbMediaFile>(cd.MediaFiles);
                        if (mediaFiles.Count > 0)
                        {
                            list.AddRange(mediaFiles.ConvertAll<TaldaTor.Shared.Interfaces.IMedia>(
                                (dbMedia) => _managersProvider.MediaManager.Get((MediaID)dbMedia.ID)));
                        }
                    }
                }

                return list;
            }

            /// <summary>
            /// Uses CountAll, the MediaLinkedCount value, and not the directly linked Count.
            /// </summary>
            public override bool HasItems
            {
                get { return CountAll > 0; }
            }

            public override int Count
            {
                // The record is cast to IDbMediaCounter, so the record type must implement it or
                // these getters throw InvalidCastException.
                get { return ((IDbMediaCounter)_container.Record).MediaDirectlyLinkedCount; }
            }

            public override int CountAll
            {
                get { return ((IDbMediaCounter)_container.Record).MediaLinkedCount; }
            }
        }

        #region IEquatable<IMasterSource> Members

        /// <summary>
        /// Delegates to the object Equals override, so another FtmMasterSource is equal when its ID
        /// matches.
        /// </summary>
        bool IEquatable<IMasterSource>.Equals(IMasterSource other)
        {
            return Equals(other);
        }

        #endregion

        #region object overrides

        public override string ToString()
        {
            return _formatter.Format(null, this, null);
        }

        /// <summary>
        /// Two FtmMasterSource instances are equal when their IDs match; any other object falls
        /// back to base.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FtmMasterSource)
            {
                return ID == (obj as FtmMasterSource).ID;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// The hash is the ID, which matches the ID comparison in Equals, so equal sources get
        /// equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return ID;
        }

        #endregion

        /// <summary>
        /// Creates the citation manager on first access and reuses it afterwards.
        /// </summary>
        public TaldaTor.Shared.CitationManager Citations
        {
            get
            {
                if (_citations == null)
                {
                    _citations = new MyCitationManager(_managersProvider, this);
                }
                return _citations;
            }
        }

        TaldaTor.Shared.CitationManager _citations;

        #region ISource Members

        SourceID ISource.PID
        {
            get { return (SourceID)Record.PID; }
        }

        /// <summary>
        /// Same repository behaviour as the IMasterSource members: an ID of zero or less means
        /// none, and null is stored as 0.
        /// </summary>
        IRepository ISource.Repository
        {
            get
            {
                if (Record.RepositoryID > 0)
                {
                    return _managersProvider.RepositoryManager.Get((RepositoryID)Record.RepositoryID);
                }

                return null;
            }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }
                Record.RepositoryID = value == null ? 0 : (int)value.ID;
                RecordSave();
            }
        }

        string ISource.Title
        {
            get { return Record.Title; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }
                Record.Title = value;
                RecordSave();
            }
        }

        string ISource.CallNumber
        {
            get { return Record.CallNumber; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }
                Record.CallNumber = value;
                RecordSave();
            }
        }

        string ISource.Comments
        {
            get { return Record.Comments; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }
                Record.Comments = value;
                RecordSave();
            }
        }

        #endregion

        #region IIdentifiable<SourceID> Members

        /// <summary>
        /// Returns the base integer ID typed as SourceID; the PID members return Record.PID
        /// instead.
        /// </summary>
        SourceID IIdentifiable<SourceID>.ID
        {
            get { return (SourceID)ID; }
        }

        #endregion
        #region IEquatable<ISource> Members

        bool IEquatable<ISource>.Equals(ISource other)
        {
            return Equals(other);
        }

        #endregion
        #region IFormattableEx Members

        string IFormattableEx.ToString(string format)
        {
            return _formatter.Format(format, this, null);
        }

        string IFormattableEx.ToString(IFormatProvider formatProvider)
        {
            return _formatter.Format(null, this, formatProvider);
        }

        /// <summary>
        /// A null value is ignored, so the current formatter is kept.
        /// </summary>
        FormatInfo IFormattableEx.Formatter
        {
            get { return _formatter; }
            set { if (value != null) { _formatter = value; } }
        }

        #endregion
        #region IFormattable Members

        string IFormattable.ToString(string format, IFormatProvider formatProvider)
        {
            return _formatter.Format(format, this, formatProvider);
        }

        #endregion
        #region ITemplatized Members

        /// <summary>
        /// The template ID is stored in the record's SourceType field.
        /// </summary>
        int ITemplatized.TemplateId
        {
            get { return Record.SourceType; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }
                Record.SourceType = value;
                RecordSave();
            }
        }

        /// <summary>
        /// The setter stores a shallow copy of the array, so later changes to the caller's array do
        /// not reach the record. The value must not be null, because Clone is called on it. The
        /// getter returns the record's own array.
        /// </summary>
        object[] ITemplatized.Data
        {
            get { return Record.TemplateData; }
            set
            {
                if (_managersProvider.CheckReadOnly()) { return; }
                Record.TemplateData = (object[])value.Clone();
                RecordSave();
            }
        }

        #endregion

        #region Master source Class specific formatter

        /// <summary>
        /// Shared template-based formatter that every master source starts with; MyCitationManager
        /// also passes it to FindCitation.
        /// </summary>
        internal static FormatInfo DefaultFormatter
        {
            get
            {
                return TemplatizedSourceFormatInfo.Default;
            }
        }

        #endregion
    }
}
