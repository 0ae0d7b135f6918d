/*
 * Wraps one Source (citation) row, mapping columns 1 to 6 onto master source id, page, comment,
 * footnote, URL and PID. Reads and writes go through the base record's typed accessors. Linked
 * sources, media files and media counts are asked of the database's managers by this row's ID on
 * every read.
 */
using System;
using System.Collections.Generic;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A citation row (table Source).</summary>
    public class NextDbSource : NextDbRecord, IDbSource, IDbMediaCounter
    {
        internal NextDbSource(DbCitationManager manager)
            : base(manager)
        {
        }

        public int MasterSourceID { get => GetInt(1); set => Set(1, value); }

        /// <summary>
        /// An id of 0 or less means the citation has no master source, so no lookup is made and
        /// null is returned.
        /// </summary>
        public IDbMasterSource MasterSource => MasterSourceID > 0 ? Manager.Database.DbMasterSourceManagerImpl.Get(MasterSourceID) : null;

        public string PageNumber { get => GetString(2); set => Set(2, value); }

        public string Comment { get => GetString(3); set => Set(3, value); }

        /// <summary>
        /// Footnote has only a getter, so column 4 is never written through this class.
        /// </summary>
        public string Footnote => GetString(4);

        public string Url { get => GetString(5); set => Set(5, value); }

        public Guid PID
        {
            // Column 6 holds the GUID as text; a missing or unparsable value reads as Guid.Empty,
            // and setting Guid.Empty stores null, so the two map onto each other.
            get => Guid.TryParse(GetString(6), out Guid pid) ? pid : Guid.Empty;
            set => Set(6, value == Guid.Empty ? null : value.ToString());
        }

        public IList<IDbSourceLink> SourceLinks => Manager.Database.DbCitationLinkManagerImpl.GetLinksOfCitation(ID);

        public IList<IDbMediaFile> MediaFiles => NextDbLinks.MediaFiles(Manager.Database, ID, Table.LinkTableID);

        /// <summary>The media linked to this citation.</summary>
        public int MediaLinkedCount => NextDbLinks.Count(Manager.Database.DbMediaLinkManagerImpl, ID, Table.LinkTableID);

        /// <summary>
        /// Returns the same number as MediaLinkedCount: the count of media links whose owner is
        /// this citation's row.
        /// </summary>
        public int MediaDirectlyLinkedCount => MediaLinkedCount;

        /// <summary>Nothing to correct: the master source manager reads its counts again after every change of citations or media links.</summary>
        public void UpdateCounts(int sourceCountDelta, int mediaCountDelta)
        {
        }
    }
}
