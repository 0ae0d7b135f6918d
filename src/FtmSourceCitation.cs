using System;
using FTM.Data.DB;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// Wraps a stored citation row (table Source): the cited master source, the detail (Location),
    /// the citation text and a web address, with the citation's own notes and media. The setters do
    /// nothing while the tree is read-only and save the row at once.
    /// </summary>
    public class FtmSourceCitation : BaseManaged23<IDbSource>, ICitation, INoteContainer, IMediaContainer
    {
        protected readonly IManagersProvider _managersProvider;
        private NoteManager _notes;
        private MediaManager _media;

        internal FtmSourceCitation(IManagersProvider managersProvider, IDbSource dbSource)
            : base(dbSource)
        {
            _managersProvider = managersProvider;
        }

        /// <summary>True when the data names no master source and has no detail, text or address: such data makes no citation.</summary>
        internal static bool IsEmpty(CitationData data)
        {
            return data == null || (data.MasterSourceID <= 0 && string.IsNullOrEmpty(data.Location)
                                    && string.IsNullOrEmpty(data.CitationText) && string.IsNullOrEmpty(data.Url));
        }

        SourceID IIdentifiable<SourceID>.ID => (SourceID)ID;

        public SourceID PID => Record.PID == Guid.Empty ? SourceID.None : (SourceID)Record.PID;

        public IMasterSource Master
        {
            get => Record.MasterSourceID > 0 ? _managersProvider.SourceManager.Get((SourceID)Record.MasterSourceID) : null;
            set => Save(() => Record.MasterSourceID = value == null ? 0 : (int)value.ID);
        }

        public string CitationText
        {
            get => Record.Comment;
            set => Save(() => Record.Comment = value);
        }

        public string Location
        {
            get => Record.PageNumber;
            set => Save(() => Record.PageNumber = value);
        }

        public string Url
        {
            get => Record.Url;
            set => Save(() => Record.Url = value);
        }

        /// <summary>Built on first access.</summary>
        public NoteManager Notes => _notes ?? (_notes = new FtmNoteManager<IDbSource>(this, _managersProvider.NextDB.DbNoteManager, _managersProvider));

        /// <summary>Built on first access.</summary>
        public MediaManager Media => _media ?? (_media = new FtmMediaManager<IDbSource>(_managersProvider, this));

        private void Save(Action change)
        {
            if (_managersProvider.CheckReadOnly())
                return;
            change();
            Record.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _notes?.Dispose();
                _media?.Dispose();
            }
            base.Dispose(disposing);
        }

        public override string ToString() => CitationFormatInfo.Default.Format(null, this, null);
    }

    /// <summary>
    /// A citation as one owner (a fact) cites it: the citation row seen through the owner's citation
    /// link. The owner's citation manager hands out this object and routes the link's saves to it.
    /// </summary>
    public class LinkedSourceCitation : FtmSourceCitation, IOwned
    {
        private readonly object _owner;

        internal LinkedSourceCitation(IManagersProvider managersProvider, IDbSourceLink link, object owner)
            : base(managersProvider, managersProvider.NextDB.DbCitationManager.Get(link.SourceID))
        {
            _owner = owner;
        }

        /// <summary>The object (a fact) that cites the citation; null when it was not found.</summary>
        object IOwned.Owner => _owner;

        /// <summary>A save of the citation link only tells the bindings; the citation row stays the one held.</summary>
        internal override void OnRecordSaved(DataEventArgs e)
        {
            if (e.Data is IDbSourceLink)
                NotifyPropertyChanged(string.Empty);
            else
                base.OnRecordSaved(e);
        }
    }
}
