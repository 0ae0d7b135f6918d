/*
 * Opens one tree database over a single SQLite connection and builds one manager per table, each
 * handed this object so it can run its SQL through CreateCommand and Execute. On a writable open
 * the constructor runs every manager's table-creation SQL and then seeds the built-in fact types
 * and tags; a read-only open skips both steps. The managers share the connection and are kept in a
 * list so that ForceCleanup can reach each one. Transactions, the WAL switch, temporary-table
 * cleanup and compaction all act on that one connection, so they affect every manager at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using Mono.Data.Sqlite;

namespace FTM.Data.NextDB
{
    /// <summary>
    /// A tree file: an SQLite database with one table per record kind. Opening a path that does
    /// not exist creates the file and its tables.
    /// </summary>
    public class FtmDatabaseNext : IFtmDatabaseNext, IDbStorage, IDisposable
    {
        /// <summary>
        /// The single connection for the whole tree. Every command from CreateCommand, and so every
        /// manager's query, runs on it, and Close or Dispose ends it for all managers together.
        /// </summary>
        private readonly SqliteConnection _connection;
        /// <summary>
        /// All managers in construction order. The creation SQL runs in this order, and
        /// ForceCleanup walks the same list.
        /// </summary>
        private readonly List<DbDataManager> _managers = new List<DbDataManager>();

        public FtmDatabaseNext(string fileName, bool readOnly = false)
        {
            // The path is made absolute once, so FileName and MediaDirectory stay the same if the
            // working directory changes later. For example, "Smith.ftm" opened from C:\Trees
            // becomes C:\Trees\Smith.ftm.
            FileName = Path.GetFullPath(fileName);
            IsReadOnly = readOnly;
            // Read-only adds the provider's Read Only option to the connection string. The
            // connection opens here, so a file that cannot be opened makes the constructor throw.
            _connection = new SqliteConnection("Data Source=" + FileName + (readOnly ? ";Read Only=True" : ""));
            _connection.Open();

            // Each manager receives this database while the properties of managers created after
            // it are still unset, so a manager's constructor can rely only on managers added
            // before it. Each manager is also stored in its Impl property so that code can reach
            // it by its concrete type.
            _managers.Add(DbPersonManagerImpl = new DbPersonManager(this));
            _managers.Add(DbFactManagerImpl = new DbFactManager(this));
            _managers.Add(DbFactTypeManagerImpl = new DbFactTypeManager(this));
            _managers.Add(DbRelationshipManagerImpl = new DbRelationshipManager(this));
            _managers.Add(DbChildRelationshipManagerImpl = new DbChildRelationshipManager(this));
            _managers.Add(DbPersonExternalManagerImpl = new DbPersonExternalManager(this));
            _managers.Add(DbPlaceManagerImpl = new DbPlaceManager(this));
            _managers.Add(DbMasterSourceManagerImpl = new DbMasterSourceManager(this));
            _managers.Add(DbCitationManagerImpl = new DbCitationManager(this));
            _managers.Add(DbCitationLinkManagerImpl = new DbCitationLinkManager(this));
            _managers.Add(DbRepositoryManagerImpl = new DbRepositoryManager(this));
            _managers.Add(DbPublicationManagerImpl = new DbPublicationManager(this));
            _managers.Add(DbMediaFileManagerImpl = new DbMediaFileManager(this));
            _managers.Add(DbMediaLinkManagerImpl = new DbMediaLinkManager(this));
            _managers.Add(DbMediaFileOriginalManagerImpl = new DbMediaFileOriginalManager(this));
            _managers.Add(DbAwNodeManagerImpl = new DbAWNodeManager(this));
            _managers.Add(DbAwNodeMediaManagerImpl = new DbAWNodeMediaManager(this));
            _managers.Add(DbNoteManagerImpl = new DbNoteManager(this));
            _managers.Add(DbTaskManagerImpl = new DbTaskManager(this));
            _managers.Add(DbTagManagerImpl = new DbTagManager(this));
            _managers.Add(DbTagLinkManagerImpl = new DbTagLinkManager(this));
            _managers.Add(DbWebLinkManagerImpl = new DbWebLinkManager(this));
            _managers.Add(DbStickyNoteManagerImpl = new DbStickyNoteManager(this));
            _managers.Add(DbDynamicFilterManagerImpl = new DbDynamicFilterManager(this));
            _managers.Add(DbDynamicFilterItemManagerImpl = new DbDynamicFilterItemManager(this));
            _managers.Add(DbSettingsManagerImpl = new DbSettingsManager(this));
            _managers.Add(DbHistoryListManagerImpl = new DbHistoryListManager(this));

            // Nothing is written to a read-only file: no tables are created and no built-in rows
            // are added.
            if (!readOnly)
            {
                // Every writable open runs each table's creation SQL, one command per table, and
                // disposes each command after it runs.
                foreach (var manager in _managers)
                    using (var cmd = CreateCommand(manager.Table.CreateSql())) cmd.ExecuteNonQuery();
                DbFactTypeManagerImpl.EnsureBuiltIn();   // a new tree has the built-in fact types from the start
                // Like the fact-type seeding above, this runs only after every table's creation
                // SQL has run.
                DbTagManagerImpl.EnsureBuiltIn();
            }
        }

        public string FileName { get; }

        /// <summary>
        /// Derived from FileName by dropping the extension and appending " Media" in the same
        /// folder. For example, C:\Trees\Smith.ftm gives C:\Trees\Smith Media.
        /// </summary>
        public string MediaDirectory => Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(FileName) + " Media");

        public bool IsReadOnly { get; }

        public bool Syncing { get; set; }

        /// <summary>The FilePrivitized setting that the tree holds (written through ProjectSettingsProvider).</summary>
        public bool IsPrivitized => DbSettingsManagerImpl.TryGetValue("FilePrivitized", out string value) && bool.TryParse(value, out bool privitized) && privitized;

        /// <summary>
        /// True only while the connection state is Open; after Close or Dispose it is false.
        /// </summary>
        public bool IsOpen => _connection.State == ConnectionState.Open;

        /// <summary>
        /// While the connection is open, the database object itself serves as the storage.
        /// </summary>
        public IDbStorage Storage => IsOpen ? this : null;

        public void Close() => _connection.Close();

        public void ResetFilter()
        {
            // Drops every table in this connection's temporary schema, not only the ones that
            // filters made. The names are gathered and the reader is disposed before any DROP
            // runs, so the schema is not changed while it is being read.
            var tables = new List<string>();
            using (var cmd = CreateCommand("SELECT name FROM sqlite_temp_master WHERE type = 'table'"))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read()) tables.Add(reader.GetString(0));
            // Each name is bracket-quoted and prefixed with temp., so only the temporary table of
            // that name is dropped, even when a main table has the same name.
            foreach (var table in tables)
                Execute("DROP TABLE temp.[" + table + "]");
        }

        /// <summary>
        /// The transaction comes straight from the shared connection, so the statements of all
        /// managers run through the connection that holds it.
        /// </summary>
        public IDbTransaction BeginTransaction() => _connection.BeginTransaction();

        /// <summary>Switches the file to write-ahead logging; disposing the result switches it back.</summary>
        public IDisposable EnableWalMode()
        {
            // Takes effect on the file. The returned object puts the journal mode back to DELETE
            // when it is disposed.
            Execute("PRAGMA journal_mode=WAL");
            return new WalMode(this);
        }

        public void CompactAndRepairDatabase()
        {
            // REINDEX rebuilds every index, then VACUUM rewrites the file. SQLite refuses to run
            // VACUUM while a transaction is open on the connection.
            Execute("REINDEX");
            Execute("VACUUM");
        }

        /// <summary>Forgets the loaded rows, so that they are read again from the file.</summary>
        public void ForceCleanup()
        {
            // Walks all managers in list order; no SQL runs here.
            foreach (var manager in _managers) manager.ClearLoaded();
        }

        /// <summary>
        /// Ends the connection, as Close does; the managers themselves are left as they are.
        /// </summary>
        public void Dispose() => _connection.Dispose();

        /// <summary>The managers of all tables.</summary>
        internal IEnumerable<DbDataManager> Managers => _managers;

        internal void CheckWritable()
        {
            // For callers about to write: throws InvalidOperationException whenever the tree was
            // opened read-only.
            if (IsReadOnly) throw new InvalidOperationException("The tree is open read-only.");
        }

        /// <summary>A command of the tree's connection; the values are bound to @p0, @p1, ...</summary>
        public SqliteCommand CreateCommand(string sql, params object[] args)
        {
            var cmd = _connection.CreateCommand();
            cmd.CommandText = sql;
            // Parameters are named by position. For example, CreateCommand("... ID = @p0 AND
            // LinkTableID = @p1", 5, 7) binds 5 to @p0 and 7 to @p1, each value first passing
            // through NextDbTable.ToDb. The caller owns the returned command and must dispose it.
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, Objects.NextDbTable.ToDb(args[i]));
            return cmd;
        }

        /// <summary>
        /// The handle that EnableWalMode returns. It clears its reference after the first Dispose,
        /// so disposing it twice switches the journal mode back only once.
        /// </summary>
        private sealed class WalMode : IDisposable
        {
            private FtmDatabaseNext _db;
            public WalMode(FtmDatabaseNext db) => _db = db;
            public void Dispose() { _db?.Execute("PRAGMA journal_mode=DELETE"); _db = null; }
        }

        /// <summary>Runs a statement (values bound as in CreateCommand); returns the number of rows it changed.</summary>
        internal int Execute(string sql, params object[] args)
        {
            // The command is disposed as soon as it has run; the return value is ExecuteNonQuery's
            // count.
            using (var cmd = CreateCommand(sql, args)) return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Concrete managers for code in this assembly, for instance one manager reaching another
        /// through Database. Each is set once in the constructor and never replaced.
        /// </summary>
        internal DbPersonManager DbPersonManagerImpl { get; }
        internal DbFactManager DbFactManagerImpl { get; }
        internal DbFactTypeManager DbFactTypeManagerImpl { get; }
        internal DbRelationshipManager DbRelationshipManagerImpl { get; }
        internal DbChildRelationshipManager DbChildRelationshipManagerImpl { get; }
        internal DbPersonExternalManager DbPersonExternalManagerImpl { get; }
        internal DbPlaceManager DbPlaceManagerImpl { get; }
        internal DbMasterSourceManager DbMasterSourceManagerImpl { get; }
        internal DbCitationManager DbCitationManagerImpl { get; }
        internal DbCitationLinkManager DbCitationLinkManagerImpl { get; }
        internal DbRepositoryManager DbRepositoryManagerImpl { get; }
        internal DbPublicationManager DbPublicationManagerImpl { get; }
        internal DbMediaFileManager DbMediaFileManagerImpl { get; }
        internal DbMediaLinkManager DbMediaLinkManagerImpl { get; }
        internal DbMediaFileOriginalManager DbMediaFileOriginalManagerImpl { get; }
        internal DbAWNodeManager DbAwNodeManagerImpl { get; }
        internal DbAWNodeMediaManager DbAwNodeMediaManagerImpl { get; }
        internal DbNoteManager DbNoteManagerImpl { get; }
        internal DbTaskManager DbTaskManagerImpl { get; }
        internal DbTagManager DbTagManagerImpl { get; }
        internal DbTagLinkManager DbTagLinkManagerImpl { get; }
        internal DbWebLinkManager DbWebLinkManagerImpl { get; }
        internal DbStickyNoteManager DbStickyNoteManagerImpl { get; }
        internal DbDynamicFilterManager DbDynamicFilterManagerImpl { get; }
        internal DbDynamicFilterItemManager DbDynamicFilterItemManagerImpl { get; }
        internal DbSettingsManager DbSettingsManagerImpl { get; }
        internal DbHistoryListManager DbHistoryListManagerImpl { get; }

        /// <summary>
        /// The public view of the same manager objects, typed as the interfaces that
        /// IDbManagersProvider requires.
        /// </summary>
        public IDbPersonManager DbPersonManager => DbPersonManagerImpl;
        public IDbFactManager DbFactManager => DbFactManagerImpl;
        public IDbFactTypeManager DbFactTypeManager => DbFactTypeManagerImpl;
        public IDbRelationshipManager DbRelationshipManager => DbRelationshipManagerImpl;
        public IDbChildRelationshipManager DbChildRelationshipManager => DbChildRelationshipManagerImpl;
        public IDbPersonExternalManager DbPersonExternalManager => DbPersonExternalManagerImpl;
        public IDbPlaceManager DbPlaceManager => DbPlaceManagerImpl;
        public IDbMasterSourceManager DbMasterSourceManager => DbMasterSourceManagerImpl;
        public IDbCitationManager DbCitationManager => DbCitationManagerImpl;
        public IDbCitationLinkManager DbCitationLinkManager => DbCitationLinkManagerImpl;
        public IDbRepositoryManager DbRepositoryManager => DbRepositoryManagerImpl;
        public IDbPublicationManager DbPublicationManager => DbPublicationManagerImpl;
        public IDbMediaFileManager DbMediaFileManager => DbMediaFileManagerImpl;
        public IDbMediaLinkManager DbMediaLinkManager => DbMediaLinkManagerImpl;
        public IDbMediaFileOriginalManager DbMediaFileOriginalManager => DbMediaFileOriginalManagerImpl;
        public IDbAWNodeManager DbAwNodeManager => DbAwNodeManagerImpl;
        public IDbAWNodeMediaManager DbAwNodeMediaManager => DbAwNodeMediaManagerImpl;
        public IDbNoteManager DbNoteManager => DbNoteManagerImpl;
        public IDbTaskManager DbTaskManager => DbTaskManagerImpl;
        public IDbTagManager DbTagManager => DbTagManagerImpl;
        public IDbTagLinkManager DbTagLinkManager => DbTagLinkManagerImpl;
        public IDbWebLinkManager DbWebLinkManager => DbWebLinkManagerImpl;
        public IDbStickyNoteManager DbStickyNoteManager => DbStickyNoteManagerImpl;
        public IDbDynamicFilterManager DbDynamicFilterManager => DbDynamicFilterManagerImpl;
        public IDbDynamicFilterItemManager DbDynamicFilterItemManager => DbDynamicFilterItemManagerImpl;
        public IDbSettingsManager DbSettingsManager => DbSettingsManagerImpl;
        public IDbHistoryListManager DbHistoryListManager => DbHistoryListManagerImpl;
    }
}
