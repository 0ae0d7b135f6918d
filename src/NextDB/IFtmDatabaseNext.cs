using System;
using System.Data;

namespace FTM.Data.NextDB
{
    /// <summary>An open tree database: its file, its managers and its maintenance.</summary>
    public interface IFtmDatabaseNext : IDbManagersProvider
    {
        string FileName { get; }

        /// <summary>The folder of the tree's media files, beside the tree file.</summary>
        string MediaDirectory { get; }

        bool Syncing { get; }

        bool IsPrivitized { get; }

        bool IsOpen { get; }

        /// <summary>Where the tree is stored; null once the database is closed.</summary>
        IDbStorage Storage { get; }

        void Close();

        /// <summary>Drops the temporary person lists that filters built on this connection.</summary>
        void ResetFilter();

        IDbTransaction BeginTransaction();

        IDisposable EnableWalMode();

        void CompactAndRepairDatabase();

        void ForceCleanup();
    }

    /// <summary>The file that holds a tree.</summary>
    public interface IDbStorage
    {
        bool IsReadOnly { get; }
    }
}
