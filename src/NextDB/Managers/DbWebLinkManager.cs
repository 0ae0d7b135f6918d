/*
 * Saves web links and copies their values to and from WebLinkData, where the data's Name maps to
 * the link's Title and URL maps to Url. WebLinkSaved hands its handlers to the base Saved event.
 */
using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The WebLink table: [1] LinkID (owner), [2] LinkTableID, [3] Url, [4] Title.</summary>
    public class DbWebLinkManager : DbDataManager<NextDbWebLink>, IDbWebLinkManager
    {
        public DbWebLinkManager(FtmDatabaseNext database)
            : base(database, NextDbWebLinkMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbWebLink(this);

        public event EventHandler<DataEventArgs> WebLinkSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        IDbWebLink IDbWebLinkManager.Get(int id) => Get(id);

        public void InitializeDbWebLinkWithWebLinkData(IDbWebLink webLink, WebLinkData data)
        {
            // Nothing is written or saved when either argument is null.
            if (webLink == null || data == null) return;
            webLink.Title = data.Name;
            webLink.Url = data.URL;
            webLink.Save();
        }

        /// <summary>Copies the link's values into the data.</summary>
        public static WebLinkData InitializeWebLinkDataWithDbWebLink(WebLinkData dest, IDbWebLink src)
        {
            // This is the reverse of the mapping above and saves nothing; dest is filled in and
            // returned.
            dest.ID = src.ID;
            dest.Name = src.Title;
            dest.URL = src.Url;
            return dest;
        }
    }
}
