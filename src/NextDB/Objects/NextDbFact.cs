/*
 * Maps a Fact row onto properties and reaches the rows linked to it: citations, media files and
 * notes are found by the fact's ID together with the Fact table's LinkTableID. Linking a citation
 * writes a new citation-link row, so the fact is saved first when it has no ID yet.
 */
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A fact row (table Fact).</summary>
    public class NextDbFact : NextDbOwnedRecord, IDbFact
    {
        internal NextDbFact(DbFactManager manager)
            : base(manager)
        {
        }

        private FtmDatabaseNext Db => Manager.Database;

        public int FactTypeId { get => GetInt(3); set => Set(3, value); }

        public IDbFactType FactType => Db.DbFactTypeManagerImpl.Get(FactTypeId);

        public bool IsPreferred { get => GetBool(4); set => Set(4, value); }

        public bool Private { get => GetBool(5); set => Set(5, value); }

        public string Date { get => GetString(6); set => Set(6, value); }

        public int PlaceID { get => GetInt(7); set => Set(7, value); }

        /// <summary>
        /// Null for a PlaceID of 0 or less, and also when the loaded row is not a place.
        /// </summary>
        public IDbPlace Place => PlaceID > 0 ? Db.DbPlaceManagerImpl.GetDataObject(PlaceID) as IDbPlace : null;

        public string Text { get => GetString(8); set => Set(8, value); }

        public string Status { get => GetString(9); set => Set(9, value); }

        public IList<IDbSource> Sources => NextDbLinks.Sources(Db, ID, Table.LinkTableID);

        public IList<IDbMediaFile> MediaFiles => NextDbLinks.MediaFiles(Db, ID, Table.LinkTableID);

        public IList<IDbNote> Notes => NextDbLinks.Rows<IDbNote>(Db.DbNoteManagerImpl, ID, Table.LinkTableID);

        public IDbSource CreateSource()
        {
            // The link row stores the fact's ID, so an unsaved fact is saved before anything is
            // linked.
            if (ID <= 0) Save();
            var source = Db.DbCitationManagerImpl.CreateRecord();
            // Saved so that the link row can hold its ID.
            source.Save();
            AddLink(source.ID);
            return (IDbSource)source;
        }

        public bool AddSource(IDbSource source)
        {
            // Returns false for null, for an unsaved source (ID 0 or less) or for one already
            // linked; GetSourceLink finds no links for an unsaved fact, because Rows returns none
            // for an owner id of 0.
            if (source == null || source.ID <= 0 || GetSourceLink(source) != null) return false;
            if (ID <= 0) Save();
            AddLink(source.ID);
            return true;
        }

        public IDbSourceLink GetSourceLink(IDbSource source)
        {
            if (source == null) return null;
            return NextDbLinks.Rows<IDbSourceLink>(Db.DbCitationLinkManagerImpl, ID, Table.LinkTableID).FirstOrDefault(l => l.SourceID == source.ID);
        }

        public void Remove(IDbDataObject item) => FactOwner.RemoveLinked(this, item);

        private void AddLink(int sourceId)
        {
            var link = (NextDbSourceLink)NextDbLinks.NewLinkedRow(Db.DbCitationLinkManagerImpl, ID, Table.LinkTableID);
            link.SourceID = sourceId;
            link.Save();
        }
    }
}
