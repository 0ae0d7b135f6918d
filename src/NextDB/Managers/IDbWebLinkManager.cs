using System;
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The web links of the tree.</summary>
    public interface IDbWebLinkManager
    {
        /// <summary>A web link was added, changed or removed.</summary>
        event EventHandler<DataEventArgs> WebLinkSaved;

        IDbWebLink Get(int id);

        /// <summary>Copies the name and address into the link and saves it; null data changes nothing.</summary>
        void InitializeDbWebLinkWithWebLinkData(IDbWebLink webLink, WebLinkData data);
    }
}
