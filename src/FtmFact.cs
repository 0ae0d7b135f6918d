/*
 * Wraps a stored fact record as an IFact with date, place, privacy, status, notes, media and
 * citations. Reads come straight from the record, and each setter checks read-only mode, writes
 * the record and saves it. When the record is saved elsewhere, a save handler registered at
 * construction clears the cached date. The note, media and citation managers are created on first
 * access and disposed with the fact. A nested citation manager follows citation-link saves for
 * this fact, refreshing or evicting its cached citations, and the owner is resolved from the fact
 * type's owner-kind bits.
 */
using System;
using System.Collections.Generic;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using FTM.Shared;
using F = FTM.Data.NextDB.IDbManagersProvider;
using D = FTM.Data.DB;
using N = FTM.Data.NextDB.Managers;
using DF = FTM.Data.DF.Utils;
using FTM.Data.NextDB.Managers;



namespace FTM.Data
{
    /// <summary>
    /// Equality in both IEquatable forms compares record IDs only, so two wrappers over the same
    /// record are equal.
    /// </summary>
    internal class FtmFact : BaseManaged23<D.IDbFact>, IFact, IEquatable<FtmFact>, IFamilySearchFact
    {
        /// <summary>
        /// Set once in Initialize; every setter, lazy manager and owner lookup goes through it.
        /// </summary>
        IManagersProvider _managersProvider;
        /// <summary>
        /// Starts as the shared default formatter; the ToString overloads and the Formatter
        /// property use this per-instance value.
        /// </summary>
        protected FormatInfo _formatter = FactFormatInfo.Default;

        /// <summary>
        /// Wraps a record that is already loaded.
        /// </summary>
        internal FtmFact(IManagersProvider managersProvider, D.IDbFact dbFact)
            : base(dbFact)
        {
            Initialize(managersProvider);
        }
        /// <summary>
        /// Loads the record by ID through the fact manager, which must be a DbDataManager or the
        /// cast throws.
        /// </summary>
        internal FtmFact(int factId, IManagersProvider managersProvider)
            : base(factId, (DbDataManager)managersProvider.NextDB.DbFactManager)
        {
            Initialize(managersProvider);
        }

        /// <summary>
        /// Runs after the base constructor so Record is available; if Record is null no save
        /// handler is registered, and Dispose skips unregistering for the same reason.
        /// </summary>
        void Initialize(IManagersProvider managersProvider)
        {
            _managersProvider = managersProvider;
            if (this.Record != null)
            {
                // Registered under the record ID with the DB_FactSaved delegate, the same pair
                // Dispose passes to the unregister call.
                _managersProvider.NextDB.DbFactManager.RegisterWeakOnSaveHandler(this.Record.ID, this.DB_FactSaved);
            }
        }
        protected IManagersProvider ManagersProvider
        {
            get { return _managersProvider; }
    }

    internal void DB_FactSaved(object sender, D.DataEventArgs e)
        {
            OnRecordSaved(e);
        }

        /// <summary>
        /// The media, citation and note managers exist only if their properties were read, hence
        /// the null checks before disposing them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.Record != null)
                {
                    _managersProvider.NextDB.DbFactManager.UnregisterWeakOnSaveHandler(this.Record.ID, this.DB_FactSaved);
                }
                if (_media != null && _media != null)
                {
                    _media.Dispose();
                }
                if (_citations != null && _citations != null)
                {
                    _citations.Dispose();
                }
                if (_notes != null && _notes != null)
                {
                    _notes.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Binds a new note manager to this fact and the shared provider; called lazily from the
        /// Notes property.
        /// </summary>
        void InitializeNotes(D.IDbFact dbObj)
        {
            _notes = new FtmNoteManager<D.IDbFact>(this, _managersProvider.NextDB.DbNoteManager, _managersProvider);
        }
        internal override void OnRecordSaved(D.DataEventArgs e)
        {
            // Dropping the cached date makes the next Date read decode the freshly saved record
            // value.
            _date = null;
            base.OnRecordSaved(e);
        }
        public virtual string Text
        {
            get { return this.Record.Text; }
            set
            {
                // In read-only mode the assignment is silently ignored rather than throwing.
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                // Null is stored as an empty string, so the getter never returns null after a set
                // through here.
                this.Record.Text = value ?? string.Empty;
                Record.Save();
            }
        }
        FactID IIdentifiable<FactID>.ID
        {
            get { return (FactID)this.Record.ID; }
        }

        public virtual IFactType Type
        {
            // Looked up through the fact type manager on every read; nothing is cached.
            get { return _managersProvider.FactTypeManager.Get((FactTypeID)this.Record.FactTypeId); }
            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                // Reassigning the current type returns before the built-in check below, so it does
                // not throw even for built-in types.
                if ((int)value.ID == (int)this.Type.ID)
                {
                    return;
                }
                // Only facts whose current type ID is at or above FirstCustomId may change type;
                // others throw NotSupportedException.
                if (this.Record.FactTypeId < DbFactTypeManager.FirstCustomId)
                {
                    throw new NotSupportedException();
                }
                const FactTypeInfo ownerKindMask = FactTypeInfo.IsFamilyParent | FactTypeInfo.IsRelationship | FactTypeInfo.IsPlace;
                // The owner-kind bits decide which manager the Owner getter uses, so a change that
                // flips them would point the fact at a different kind of owner; such changes throw
                // InvalidOperationException.
                if ((value.Info & ownerKindMask) != (this.Type.Info & ownerKindMask))
                {
                    throw new InvalidOperationException();
                }
                lock (this)
                {
                    // The owner is resolved before the type ID changes, because Owner depends on
                    // the current Type.
                    IFactContainer owner = (IFactContainer)((IOwned)this).Owner;
                    owner.Facts.Detach(this);
                    // The fact leaves the old owner's list, loses preferred status, takes the new
                    // type ID and is saved before rejoining the owner, so Attach sees the new
                    // type.
                    Record.IsPreferred = false;
                    Record.FactTypeId = (int)value.ID;
                    Record.Save();
                    owner.Facts.Attach(this);
                    // Saved again after reattaching so any record changes made by Attach are
                    // stored.
                    Record.Save();
                }
            }
        }

        /// <summary>
        /// Null means not yet decoded; filled on first read and cleared when the record is saved.
        /// </summary>
        private IDate _date;
        public virtual IDate Date
        {
            get
            {
                if (_date == null)
                {
                    _date = D.DateExtensions.DecodeDate(this.Record.Date);
                }
                return _date;
            }
            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                // The value must be a Date instance, since the cast to Date throws for any other
                // IDate implementation.
                _date = value;
                this.Record.Date = D.DateExtensions.EncodeDate((Date)value);
                Record.Save();
            }
        }

        public virtual IPlace Place
        {
          get
            {
                // A place ID of zero or below means no place; the setter writes 0 for null.
                if (Record.PlaceID <= 0)
                {
                    return null;
                }
                return _managersProvider.PlaceManager.Get((PlaceID)Record.PlaceID);
            }
            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                this.Record.PlaceID = value == null ? 0 : (int)value.ID;
                Record.Save();
            }
        }


        bool IFact.IsPrivate
        {
            get { return this.Record.Private; }
            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                this.Record.Private = value;
                Record.Save();
            }
        }
        bool IFact.IsPreferred
        {
            // Read-only here; the Type setter clears it when the fact changes type.
            get { return this.Record.IsPreferred; }
        }
        bool IFact.HasAttachments
        {
            get {
                // Checks media, then notes, then sources on the record itself, stopping at the
                // first non-empty collection, without creating the lazy managers.
                if (Record.MediaFiles.Count > 0)
                {
                    return true;
                }
                if (Record.Notes.Count > 0)
                {
                    return true;
                }
                if (Record.Sources.Count > 0)
                {
                     return true;
                }
                return false;
            }
        }
        string IFamilySearchFact.Status
        {
            get { return this.Record.Status; }
            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                this.Record.Status = value;
                Record.Save();
            }
        }
        // INoteContainer

        private NoteManager _notes;
        /// <summary>
        /// Created on first access through InitializeNotes and disposed in Dispose.
        /// </summary>
        NoteManager INoteContainer.Notes
        {
            get
            {
                if (_notes == null)
                {
                    InitializeNotes(this.Record);
                }
                return _notes;
            }
        }


        // IMediaContainer

        private FtmMediaManager<D.IDbFact> _media;
        /// <summary>
        /// Created on first access; deep queries also include media attached to this fact's
        /// citations.
        /// </summary>
        MediaManager IMediaContainer.Media
        {
            get
            {
                if (_media == null)
                {
                    _media = new MyMediaManager(_managersProvider, this);
              }
                return _media;
            }
        }

        class MyMediaManager : FtmMediaManager<FTM.Data.DB.IDbFact>
        {
            public MyMediaManager(FTM.Data.IManagersProvider managersProvider, FtmFact fact)
                : base(managersProvider, fact)
            {
            }
            /// <summary>
            /// Deep mode appends the media of each citation, passing the deep flag on; shallow mode
            /// returns only the fact's own media.
            /// </summary>
            protected override IList<IMedia> InnerGetAll(bool deep)
            {
                List<IMedia> list = new List<IMedia>(base.InnerGetAll());
                if (deep)
                {
                    foreach (IMediaContainer source in ((ICitationContainer)_container).Citations.GetAll())
                    {
                        list.AddRange(source.Media.GetAll(deep));
                    }
                }
                return list;
            }
        }
        //
        // IEquatable<IFact>
        //

        bool IEquatable<IFact>.Equals(IFact other)
        {
            // A null other is never equal; otherwise the record ID, cast to FactID, is compared
            // with the other fact's ID.
            return (other != null) && ((FactID)Record.ID == other.ID);
        }
        bool IEquatable<FtmFact>.Equals(FtmFact other)
        {
            return (other != null) && (this.Record.ID == other.Record.ID);
        }


        // ICitationContainer

        private FtmCitationManager<D.IDbFact> _citations;
        /// <summary>
        /// Created on first access; the manager subscribes to citation-link saves for as long as it
        /// lives.
        /// </summary>
        public CitationManager Citations
        {
            get
            {
                if (_citations == null)
                {
                    _citations = new MyCitationManager(this, _managersProvider);
                }
                return _citations;
            }
        }

        /// <summary>
        /// Manages the links between this fact and its sources, exposing each as a
        /// LinkedSourceCitation.
        /// </summary>
        class MyCitationManager : FtmCitationManager<FTM.Data.DB.IDbFact>
        {
            public MyCitationManager(FtmFact fact, IManagersProvider managersProvider)
                : base(fact, managersProvider)
            {
                // The subscription covers citation-link saves for all facts; DB_CitationLinkSaved
                // filters them, and Dispose removes the handler.
                WeakEventManagerHelper.AddHandler<N.IDbCitationLinkManager, D.DataEventArgs>(_managersProvider.NextDB.DbCitationLinkManager, "CitationLinkSaved", this.DB_CitationLinkSaved);
            }
            void DB_CitationLinkSaved(object sender, D.DataEventArgs e)
            {
                if (_managersProvider.NextDB == null)
                {
                    System.Diagnostics.Debugger.Break();
                    return;
                }
                // Element 1 of each value array is compared with this fact's ID; a missing array
                // gives FactID.None, which counts as no match.
                FactID oldValue = e.OldValues == null ? FactID.None : (int)e.OldValues[1];
                FactID newValue = e.NewValues == null ? FactID.None : DF.Utils.IntegralUnboxing.ToInt32(e.NewValues[1]);
                // A link moving onto or away from this fact both count, so adds, changes and
                // removals are all seen.
                if (oldValue == _container.ID || newValue == _container.ID)
                {
                    // The source ID (element 3) comes from the old values when present, otherwise
                    // from the new values.
                    SourceID sourceId = e.OldValues == null ? DF.Utils.IntegralUnboxing.ToInt32(e.NewValues[3]) : (int)e.OldValues[3];
                    // Only LinkedSourceCitation results are notified; other results are ignored.
                    LinkedSourceCitation citation = base.Get(sourceId) as LinkedSourceCitation;
                    if (citation != null)
                    {
                        citation.OnRecordSaved(e);
                    }
                    if (e.NewValues == null) // for lack of a better way, we're currently using this routine to detach citations
                    {
                        // Removing and disposing the cached entry makes a later Get build a fresh
                        // citation instead of reusing the detached one.
                        string key = this.Cache == null ? null : this.GetCacheKey(sourceId);
                        if (key != null)
                        {
                            IDisposable disp = this.Cache.Remove(key) as IDisposable;
                            if (disp != null)
                            {
                                disp.Dispose();
                            }
                        }
                    }
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    WeakEventManagerHelper.RemoveHandler<N.IDbCitationLinkManager, D.DataEventArgs>(_managersProvider.NextDB.DbCitationLinkManager, "CitationLinkSaved", this.DB_CitationLinkSaved);
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Returns null in read-only mode or for empty citation data; otherwise a new source is
            /// created on the fact record and filled from the data.
            /// </summary>
            protected override ICitation InnerCreate(CitationData data)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }
                if (!FtmSourceCitation.IsEmpty(data))
                {
                    D.IDbSource dbObject = _container.Record.CreateSource();
                    _managersProvider.NextDB.DbCitationManager.InitializeDbSourceWithCitationData(dbObject, data);
                    if (dbObject != null)
                    {
                        return Inflate(dbObject.ID, dbObject);
                    }
                }
                return null;
            }

            /// <summary>
            /// The citation data is copied out before the link and the source object are removed,
            /// and returned so the caller keeps the deleted contents.
            /// </summary>
            protected override CitationData InnerDelete(ICitation item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }
                D.IDbSource dbSource = ((FtmSourceCitation)item).Record;
                CitationData citationData = new CitationData();
                N.DbCitationManager.InitializeCitationDataWithDbSource(citationData, dbSource);
                _container.Record.Remove(dbSource);
                _managersProvider.NextDB.DbCitationManager.RemoveObject(dbSource);
                return citationData;
            }

            /// <summary>
            /// Copies the record's source list first, then inflates each source as a citation of
            /// this fact.
            /// </summary>
            protected override IList<ICitation> InnerGetAll()
            {
                return new List<D.IDbSource>(_container.Record.Sources).ConvertAll(
                    delegate(D.IDbSource dbSource) { return Inflate(dbSource.ID, dbSource); });
            }

            /// <summary>
            /// The lookup covers every citation, not just this fact's; Inflate then narrows it to
            /// this fact's link.
            /// </summary>
            protected override ICitation InnerGet(SourceID id)
            {
                ICitation citation = null;
                // The null-conditional chain yields null if the provider, database or citation
                // manager is missing, and the method then returns null.
                var dbSource = _managersProvider?.NextDB?.DbCitationManager?.Get((int)id);
                if (dbSource != null)
                {
                    citation = Inflate(dbSource.ID, dbSource);
                }
                return citation;
            }

            /// <summary>
            /// Returns null in read-only mode or when the record refuses to add the source.
            /// </summary>
            public override ICitation Attach(ICitation item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }
                D.IDbSource dbSource = ((FtmSourceCitation)item).Record;
                if (_container.Record.AddSource(dbSource))
                {
                    return Inflate(dbSource.ID, dbSource);
                }
                return null;
            }

            /// <summary>
            /// Unlike InnerDelete this removes only the link, keeping the source, and returns the
            /// source's citation from the shared citation manager.
            /// </summary>
            public override ICitation Detach(ICitation item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }
                D.IDbSource dbSource = ((FtmSourceCitation)item).Record;
                _container.Record.Remove(dbSource);
                return _managersProvider.CitationManager.Get(dbSource.ID);
            }
            /// <summary>
            /// Gives null when the object is not an IDbSource or this fact has no link to it.
            /// </summary>
            protected override ICitation InnerInflate(SourceID id, object dbObj)
            {
                ICitation result = null;
                var dbObject = _container.Record.GetSourceLink(dbObj as D.IDbSource);
                if (dbObject != null)
                {
                    result = new LinkedSourceCitation(_managersProvider, dbObject, _container);
                }
                return result;
            }
            /// <summary>
            /// A null source collection counts as zero.
            /// </summary>
            protected override int GetCount()
            {
                if (_container.Record.Sources == null)
                {
                    return 0;
                }
                return _container.Record.Sources.Count;
            }
            public override IEnumerable<ICitation> GetAssociatedCitations()
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Each overload forwards to the current formatter, passing null for any format or provider
        /// it does not take.
        /// </summary>
        public override string ToString()
        {
            return _formatter.Format(null, this, null);
        }

        public string ToString(string format)
        {
            return _formatter.Format(format, this, null);
        }
        public string ToString(IFormatProvider formatProvider)
        {
            return _formatter.Format(null, this, formatProvider);
        }
        public FormatInfo Formatter
        {
            get { return _formatter; }
            set { _formatter = value; }
        }
        public virtual string ToString(string format, IFormatProvider formatProvider)
        {
            return _formatter.Format(format,this, formatProvider);
        }


        // IOwned

        object IOwned.Owner
        {
            get
            {
                // With no resolvable type the owner kind is unknown, so null is returned.
                if (this.Type == null)
                {
                    return null;
                }
                const FactTypeInfo typeOwnedEnums = FactTypeInfo.IsFamilyParent | FactTypeInfo.IsRelationship | FactTypeInfo.IsPlace;
                // Exactly one owner-kind bit must be set for a match; for example IsRelationship
                // alone routes LinkId to the relationship manager, while no bits or two bits fall
                // through to null.
                FactTypeInfo ownerBits = this.Type.Info & typeOwnedEnums;

                if (this.Record != null)
                {
                    switch (ownerBits)
                    {
                        case FactTypeInfo.IsFamilyParent:
                            // The record is read as a link object whose LinkId is the owner's ID,
                            // interpreted by owner kind.
                            return _managersProvider.PersonManager.Get(((D.IDbLinkObject)this.Record).LinkId);
                        case FactTypeInfo.IsRelationship:
                            return _managersProvider.RelationshipManager.Get((RelationshipID)((D.IDbLinkObject)this.Record).LinkId);
                        case FactTypeInfo.IsPlace:
                            return _managersProvider.PlaceManager.Get((PlaceID)((D.IDbLinkObject)this.Record).LinkId);
                    }
                }
                return null;
            }
        }
    }
}
