/*
 * Tests the tree database and its managers on a new tree from the shared test base. It covers
 * schema creation, rows surviving a reopen, and the before and after column values carried by the
 * Saved events. It also covers undo and redo of whole command boundaries, history entries,
 * settings, transactions, compaction and the journal mode switch. Helpers at the end create a
 * named person or a saved repository, pick event columns and run raw SQL. The class joins the
 * "CommandManager" collection so it never runs beside other tests that replace the command
 * manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FTM.Data.CommandDescription;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Person;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>The tree database (FtmDatabaseNext and its managers) under the rules the jobs rest on.</summary>
    [Collection("CommandManager")]
    public class DatabaseTests : TreeTestBase
    {
        [Fact]
        public void NewTreeGetsItsSchemaAndReopenedTreeHasTheSavedRows()
        {
            // Every manager's table, plus the dynamic filter's person table, must appear exactly
            // once in sqlite_master of a freshly created file.
            Assert.All(_tree.Db.Managers.Select(m => m.Table.TableName).Append(DbDynamicFilterManager.PersonTable),
                t => Assert.Equal(1L, Scalar(_tree.Db, "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", t)));

            var person = Person(_tree.Db, "Ann /Lee/");
            var birth = person.CreateFact(0, CoreFactTypeId.Birth);
            birth.Date = "1900";
            birth.Save();
            // A burial with no date or place still gets its own fact row; 5 comes from
            // BurialFactTypeId.
            person.CreateFact(0, BurialFactTypeId).Save();
            // A burial makes the person dead, through the built-in fact types the new tree has.
            Assert.False(person.IsLiving(false));
            // The id and Guid are kept as plain values so the reopened tree can be checked against
            // them.
            int personId = person.ID;
            Guid guid = person.Guid;

            _tree.Reopen();

            // The person is fetched by id through the reopened database, so the names and birth
            // date checked next are read back from what was saved.
            var again = _tree.Db.DbPersonManager.Get(personId);
            Assert.Equal(guid, again.Guid);
            // Family and given names are split out of the "Ann /Lee/" name text, where the slashes
            // enclose the surname.
            Assert.Equal("Lee", again.FamilyName);
            Assert.Equal("Ann", again.GivenName);
            Assert.Equal("1900", again.BirthDate);
            // Three facts come back ordered by type id: the name fact carries the name text, and
            // the other two have none.
            Assert.Equal(new[] { "Ann /Lee/", null, null }, again.Facts.OrderBy(f => f.FactTypeId).Select(f => f.Text));
            Assert.Equal(1, _tree.Db.DbPersonManager.PersonCount);
        }

        [Fact]
        public void SavedEventsCarryTheRowsWithTheColumnsTheTreeReads()
        {
            var db = _tree.Db;
            // Each handler tags its event with a table name. Take returns one table's events and
            // then clears the whole list, so each step is checked only against what it raised.
            var events = new List<(string table, DataEventArgs e)>();
            db.DbFactManager.FactSaved += (s, e) => events.Add(("Fact", e));
            db.DbPersonManager.PersonSaved += (s, e) => events.Add(("Person", e));
            db.DbCitationLinkManager.CitationLinkSaved += (s, e) => events.Add(("SourceLink", e));
            db.DbMediaLinkManager.MediaLinkSaved += (s, e) => events.Add(("MediaLink", e));
            db.DbChildRelationshipManager.ChildRelationshipSaved += (s, e) => events.Add(("ChildRelationship", e));
            List<DataEventArgs> Take(string table)
            {
                var taken = events.Where(x => x.table == table).Select(x => x.e).ToList();
                events.Clear();
                return taken;
            }

            var person = db.DbPersonManager.CreatePerson(0, Guid.Empty);
            // CreatePerson raises an insert straight away; it has no old values and carries the
            // same object it returned.
            var insert = Assert.Single(Take("Person"));
            Assert.Null(insert.OldValues);
            Assert.Same(person, insert.Data);

            var name = person.CreateFact(0, CoreFactTypeId.Name);
            name.Text = "Ann /Lee/";
            name.Save();
            // Assert.Single with a filter checks the fact event without clearing the list, so the
            // Person event raised by the same save is still there for Take.
            var added = Assert.Single(events, x => x.table == "Fact").e;
            Assert.Null(added.OldValues);
            // Pick reads NewValues by column index: here the owner's id, the value 1, the name
            // type and the text.
            Assert.Equal(new object[] { person.ID, 1, CoreFactTypeId.Name, "Ann /Lee/" }, Pick(added.NewValues, 1, 2, 3, 8));
            var named = Assert.Single(Take("Person"));
            // Saving the name fact also rewrites the person row: the value at index 27 goes from
            // null to the surname "Lee".
            Assert.Equal(new object[] { null, "Lee" }, new[] { named.OldValues[27], named.NewValues[27] });

            name.Text = "Ann /Lim/";
            name.Save();
            var edited = Assert.Single(events, x => x.table == "Fact").e;
            // An edit carries both old and new text, and the person row follows from "Lee" to
            // "Lim".
            Assert.Equal(new object[] { "Ann /Lee/", "Ann /Lim/" }, new[] { edited.OldValues[8], edited.NewValues[8] });
            var renamed = Assert.Single(Take("Person"));
            Assert.Equal(new object[] { "Lee", "Lim" }, new[] { renamed.OldValues[27], renamed.NewValues[27] });

            // CreateSource on a fact saves a citation link at once, with no separate Save call.
            var citation = name.CreateSource();
            var link = Assert.Single(Take("SourceLink"));
            Assert.Null(link.OldValues);
            Assert.Equal(new object[] { name.ID, 2, citation.ID }, Pick(link.NewValues, 1, 2, 3));

            var media = db.DbMediaFileManager.CreateMediaFile(person, new MediaData { Filename = "a.jpg" }, 0);
            var mediaLink = Assert.Single(Take("MediaLink"));
            Assert.Equal(new object[] { person.ID, 1, media.ID }, Pick(mediaLink.NewValues, 1, 2, 3));

            var father = db.DbPersonManager.CreatePerson(0, Guid.Empty);
            // The relationship is saved first. AddChild then raises a child-relationship insert
            // holding the child's id and the relationship's id.
            var relationship = db.DbRelationshipManager.CreateRelationshipWithID(RelationshipID.None, father, null);
            relationship.Save();
            relationship.AddChild(person);
            var child = Assert.Single(Take("ChildRelationship"));
            Assert.Null(child.OldValues);
            Assert.Equal(new object[] { person.ID, relationship.ID }, Pick(child.NewValues, 1, 2));

            // Removing the fact raises a delete carrying only old values, and the same call
            // deletes its citation link.
            db.DbFactManager.RemoveObject(name);
            var deleted = Assert.Single(events, x => x.table == "Fact").e;
            Assert.Null(deleted.NewValues);
            Assert.Equal(new object[] { person.ID, 1, CoreFactTypeId.Name, "Ann /Lim/" }, Pick(deleted.OldValues, 1, 2, 3, 8));
            var unlinked = Assert.Single(events, x => x.table == "SourceLink").e;
            Assert.Null(unlinked.NewValues);
            Assert.Equal(citation.ID, unlinked.OldValues[3]);
        }

        [Fact]
        public void UndoRestoresTheRowsOfACommandAndRedoAppliesThemAgain()
        {
            var db = _tree.Db;
            var repositories = db.DbRepositoryManagerImpl;
            // The two repositories and the person are made before the boundary, so only the
            // changes inside it form the command that is undone.
            var kept = Repository(db, "Old");
            var gone = Repository(db, "Gone");
            var person = Person(db, "Ann /Lee/");
            var name = person.Facts.Single();
            int goneId = gone.ID, personId = person.ID;
            IDbRepository added;

            // One boundary groups an insert, an update, a delete and an edit on another table into
            // a single command, so one Undo reverses all of them.
            using (new CommandBoundary("edit"))
            {
                added = Repository(db, "New");
                kept.Name = "Renamed";
                kept.Save();
                repositories.RemoveObject(gone);
                name.Text = "Ann /Lim/";
                name.Save();
            }

            var events = new List<DataEventArgs>();
            // The handler is attached only after the command is finished, so the recorded events
            // are only those that undo and redo raise.
            repositories.RepositorySaved += (s, e) => events.Add(e);
            string State()
            {
                db.ForceCleanup();   // read the rows from the file, not the loaded objects
                return string.Join(", ", repositories.GetAll().Select(r => r.ID + ":" + r.Name)) + " | " +
                       db.DbPersonManager.Get(personId).FamilyName;
            }

            Commands.Undo();
            Assert.Equal($"{kept.ID}:Old, {goneId}:Gone | Lee", State());
            // Undo reverses the changes in reverse order. The deleted Gone is inserted first, then
            // the rename is put back, and New is deleted last.
            Assert.Equal(new[] { "insert Gone", "update Renamed>Old", "delete New" }, events.Select(Describe));

            events.Clear();
            Commands.Redo();
            Assert.Equal($"{kept.ID}:Renamed, {added.ID}:New | Lim", State());
            // Redo replays them in the original order: insert New, rename, delete Gone.
            Assert.Equal(new[] { "insert New", "update Old>Renamed", "delete Gone" }, events.Select(Describe));

            // The bookmark marks the current undo position. A cancelled boundary must roll back
            // its rows and leave that position unchanged.
            var bookmark = Commands.GetBookmark();
            using (var boundary = new CommandBoundary("cancelled"))
            {
                Repository(db, "Dropped");
                db.DbRepositoryManager.Get(kept.ID).Name = "Changed";
                db.DbRepositoryManager.Get(kept.ID).Save();
                boundary.Cancel();
            }
            // The state matches the one after Redo, so the cancelled insert and rename left
            // nothing behind.
            Assert.Equal($"{kept.ID}:Renamed, {added.ID}:New | Lim", State());
            Assert.True(bookmark.IsCurrent);
        }

        [Fact]
        public void HistoryFilesEveryEntryOfAPersonCommandUnderThatPerson()
        {
            var data = _tree.Data;
            // Each person is created inside its own CommandCreatePerson command. UpdateCommand
            // then gives the command the new person's id.
            IPerson Add(string name)
            {
                using (var command = PersonCommandCreator.Create<CommandCreatePerson>(name))
                {
                    var person = _tree.Person(name);
                    command.UpdateCommand((int)person.ID);
                    return person;
                }
            }
            var ann = Add("Ann /Lee/");
            var tom = Add("Tom /Hale/");

            var entries = data.GetAllHistory().Where(h => h.Type == HistoryEntryType.Person).ToList();
            // There are six person entries for two people, three each as the later check shows.
            // Each entry's title renders to its owner's name; "?" makes any other id fail.
            Assert.Equal(6, entries.Count);
            Assert.All(entries, h => Assert.Equal(h.ID == ann.ID ? "Ann Lee" : h.ID == tom.ID ? "Tom Hale" : "?", ConvertHelper.ConvertFromNodeToString(h.ActionTitle)));
            // Removing one of Ann's entries removes all three filed under her id and returns that
            // count, leaving only Tom's three.
            Assert.Equal(3, data.RemoveHistoryEntry(entries.First(h => h.ID == ann.ID)));
            Assert.Equal(new[] { (int)tom.ID, (int)tom.ID, (int)tom.ID }, data.GetAllHistory().Select(h => h.ID));
        }

        [Fact]
        public void HistoryKeepsTheEntriesOfSavesAndThoseAddedThroughDataManager()
        {
            var data = _tree.Data;
            // With historyEnable false the repository is still saved, but no history entry is
            // written.
            using (new CommandBoundary("quiet", historyEnable: false))
                Repository(_tree.Db, "Archive");
            Assert.Empty(data.GetAllHistory());

            IDbRepository town;
            using (new CommandBoundary("add"))
                town = Repository(_tree.Db, "Town hall");
            // A normal boundary writes a single entry, and its ID is the repository's id.
            var saved = Assert.Single(data.GetAllHistory());
            Assert.Equal("Repository created: Town hall", ConvertHelper.ConvertFromNodeToString(saved.Description));
            Assert.Contains("Town hall", ConvertHelper.ConvertFromNodeToString(saved.ActionTitle));
            Assert.Equal(town.ID, saved.ID);

            var time = new DateTime(2030, 5, 6, 7, 8, 9, DateTimeKind.Local);
            data.AddHistoryEntry(new HistoryEntry(42, "Ann Lee", "edited", HistoryEntryType.Person, time));
            // AddHistoryEntry puts the entry on top, so First returns it with every field exactly
            // as given, including the local time.
            var top = data.GetAllHistory().First();
            Assert.Equal((42, "Ann Lee", "edited", HistoryEntryType.Person, time), (top.ID, top.ActionTitle, top.Description, top.Type, top.Time));

            // Removing an entry whose id is unique removes just that one. RemoveTopHistoryEntry
            // then returns true while an entry remains and false once the history is empty.
            Assert.Equal(1, data.RemoveHistoryEntry(top));
            Assert.Equal(new[] { town.ID }, data.GetAllHistory().Select(h => h.ID));
            Assert.True(data.RemoveTopHistoryEntry());
            Assert.Empty(data.GetAllHistory());
            Assert.False(data.RemoveTopHistoryEntry());
        }

        [Fact]
        public void SettingsValuesRoundTripAndSurviveReopening()
        {
            var settings = _tree.Db.DbSettingsManager;
            // A missing key returns false and sets the out value to null.
            Assert.False(settings.TryGetValue("Colour", out string missing));
            Assert.Null(missing);
            settings.SetValue("Colour", "red");
            // Setting a key twice overwrites it; the SQL count below confirms that one "Colour"
            // row remains.
            settings.SetValue("Colour", "blue");
            // A null value is still stored: after reopening, TryGetValue finds the key and returns
            // null.
            settings.SetValue("Empty", null);
            settings.HomePerson = 7;

            _tree.Reopen();

            settings = _tree.Db.DbSettingsManager;
            Assert.True(settings.TryGetValue("Colour", out string colour));
            Assert.Equal("blue", colour);
            Assert.True(settings.TryGetValue("Empty", out string empty));
            Assert.Null(empty);
            Assert.Equal(7, settings.HomePerson);
            Assert.Equal(1, Convert.ToInt32(Scalar(_tree.Db, "SELECT COUNT(*) FROM Settings WHERE Name = 'Colour'")));
        }

        [Fact]
        public void MaintenanceCompactsTogglesWalAndCommitsTransactions()
        {
            var db = _tree.Data.NextDB;
            // A transaction disposed without Commit rolls back, so the repository saved inside it
            // is gone.
            using (var transaction = db.BeginTransaction())
                Repository(_tree.Db, "Rolled back");
            Assert.Equal(0, db.DbRepositoryManager.RepositoryCount);

            var many = new List<IDbRepository>();
            using (var transaction = db.BeginTransaction())
            {
                // 300 rows of 1000 characters each make deleting all but the first free most of
                // the file, which the size check then measures.
                for (int i = 0; i < 300; i++) many.Add(Repository(_tree.Db, new string('x', 1000)));
                transaction.Commit();
            }
            Assert.Equal(300, db.DbRepositoryManager.RepositoryCount);
            foreach (var repository in many.Skip(1)) db.DbRepositoryManager.RemoveObject(repository);

            long before = new FileInfo(_tree.Path).Length;
            _tree.Data.CompactDatabase();
            // CompactDatabase must at least halve the file size and keep the one remaining row.
            Assert.True(new FileInfo(_tree.Path).Length < before / 2);
            Assert.Equal(new[] { many[0].ID }, db.DbRepositoryManager.GetAll().Select(r => r.ID));

            // EnableDataSafeMode sets the journal to WAL while its handle is alive, and disposing
            // it returns the file to delete mode.
            using (_tree.Data.EnableDataSafeMode())
                Assert.Equal("wal", Scalar(_tree.Db, "PRAGMA journal_mode"));
            Assert.Equal("delete", Scalar(_tree.Db, "PRAGMA journal_mode"));
        }

        /// <summary>The id of the built-in fact type Burial.</summary>
        private const int BurialFactTypeId = 5;

        /// <summary>
        /// Creates a person and gives it a saved Name fact with the given text; saving that fact
        /// also fills in the person's name columns, as the event test shows.
        /// </summary>
        private static IDbPerson Person(FtmDatabaseNext db, string name)
        {
            var person = db.DbPersonManager.CreatePerson(0, Guid.Empty);
            var fact = person.CreateFact(0, CoreFactTypeId.Name);
            fact.Text = name;
            fact.Save();
            return person;
        }

        private static IDbRepository Repository(FtmDatabaseNext db, string name)
        {
            var repository = db.DbRepositoryManager.CreateRepository(name);
            repository.Save();
            return repository;
        }

        /// <summary>
        /// Returns the values at the given column indexes, in the order requested.
        /// </summary>
        private static object[] Pick(object[] values, params int[] columns) => columns.Select(c => values[c]).ToArray();

        /// <summary>
        /// Classifies an event by which side is null: no old values means an insert, no new values
        /// a delete, and anything else an update. Index 1 is printed, which for a repository row is
        /// its name, as the Undo test shows.
        /// </summary>
        private static string Describe(DataEventArgs e) =>
            e.OldValues == null ? "insert " + e.NewValues[1]
            : e.NewValues == null ? "delete " + e.OldValues[1]
            : "update " + e.OldValues[1] + ">" + e.NewValues[1];

        private static object Scalar(FtmDatabaseNext db, string sql, params object[] args)
        {
            using (var cmd = db.CreateCommand(sql, args)) return cmd.ExecuteScalar();
        }
    }
}
