/*
 * Tests how a DataManager over a tree file reports its file and read-only state. They check that
 * disposing it closes the database it was given, and that a read-only tree refuses writes with a
 * SecurityException or, once AccessDenied has a handler, a null result. They also check that a
 * tree marked privatized comes back read-only after Reopen.
 */
using System.Security;
using FTM.Data.NextDB;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>Opening, closing and read-only trees.</summary>
    [Collection("CommandManager")]
    public class TreeSessionTests : TreeTestBase
    {
        [Fact]
        public void DisposingTheDataManagerClosesTheTreeItWasHanded()
        {
            Assert.Equal(_tree.Path, Dm.FileName);
            Assert.False(Dm.IsReadOnly);

            Dm.Dispose();

            Assert.True(Dm.IsDisposed);
            Assert.False(_tree.Db.IsOpen);
        }

        [Fact]
        public void ReadOnlyTreeRefusesWritesThroughAccessDeniedOrASecurityException()
        {
            _tree.Person("Ann /Lee/");
            // The person is made through the writable tree before this second, read-only
            // connection opens, so the tree already holds one person.
            using (var db = new FtmDatabaseNext(_tree.Path, readOnly: true))
            using (var data = new DataManager(db, isReadOnly: true))
            {
                Assert.True(data.IsReadOnly);
                Assert.Throws<SecurityException>(() => data.People.Create(new PersonData { Name = PersonName.Decode("Bob /Lee/") }));

                // With a handler attached, the same write returns null and raises AccessDenied
                // once instead of throwing, and the count stays at the one person made earlier.
                int denied = 0;
                data.AccessDenied += (s, e) => denied++;
                Assert.Null(data.People.Create(new PersonData { Name = PersonName.Decode("Bob /Lee/") }));
                Assert.Equal(1, denied);
                Assert.Equal(1, data.People.Count);
            }
        }

        [Fact]
        public void PrivatizedTreeIsReadOnlyWhenOpenedAgain()
        {
            // The provider is static, so the finally block clears it so that later tests in the
            // collection do not see this tree's database.
            ProjectSettingsProvider.DataProvider = _tree.Db;
            try
            {
                Dm.Settings.FilePrivitized = true;
                // Reopen builds a new database and DataManager over the same file, so read-only
                // here must come from the flag stored in the tree.
                _tree.Reopen();
                Assert.True(_tree.Data.IsReadOnly);
                Assert.Throws<SecurityException>(() => _tree.Data.People.Create(new PersonData { Name = PersonName.Decode("Bob /Lee/") }));
            }
            finally
            {
                ProjectSettingsProvider.DataProvider = null;
            }
        }
    }
}
