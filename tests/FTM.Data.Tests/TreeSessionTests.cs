using System.Security;
using FTM.Data.NextDB;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>Opening, closing and read-only trees (jobs 1 and 2).</summary>
    [Collection("CommandManager")]
    public class TreeSessionTests
    {
        public TreeSessionTests() => CommandManager.Current = new CommandManager();

        [Fact]
        public void DisposingTheDataManagerClosesTheTreeItWasHanded()
        {
            using (var tree = new TestTree())
            {
                Assert.Equal(tree.Path, tree.Data.FileName);
                Assert.False(tree.Data.IsReadOnly);

                tree.Data.Dispose();

                Assert.True(tree.Data.IsDisposed);
                Assert.False(tree.Db.IsOpen);
            }
        }

        [Fact]
        public void ReadOnlyTreeRefusesWritesThroughAccessDeniedOrASecurityException()
        {
            using (var tree = new TestTree())
            {
                tree.Person("Ann /Lee/");
                using (var db = new FtmDatabaseNext(tree.Path, readOnly: true))
                using (var data = new DataManager(db, isReadOnly: true))
                {
                    Assert.True(data.IsReadOnly);
                    Assert.Throws<SecurityException>(() => data.People.Create(new PersonData { Name = PersonName.Decode("Bob /Lee/") }));

                    int denied = 0;
                    data.AccessDenied += (s, e) => denied++;
                    Assert.Null(data.People.Create(new PersonData { Name = PersonName.Decode("Bob /Lee/") }));
                    Assert.Equal(1, denied);
                    Assert.Equal(1, data.People.Count);
                }
            }
        }
    }
}
