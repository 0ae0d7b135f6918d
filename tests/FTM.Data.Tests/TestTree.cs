using System;
using System.IO;
using FTM.Data.NextDB;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Tests
{
    /// <summary>
    /// A new tree file in the temp folder, opened as the program opens it: the database and the
    /// DataManager over it. Dispose closes both and deletes the file and its media folder.
    /// </summary>
    public sealed class TestTree : IDisposable
    {
        public TestTree()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ftmtest-" + Guid.NewGuid().ToString("N") + ".ftm");
            Open();
        }

        /// <summary>The tree file.</summary>
        public string Path { get; }

        public FtmDatabaseNext Db { get; private set; }

        public DataManager Data { get; private set; }

        /// <summary>A new person of the tree, named as stored ("Ann /Lee/").</summary>
        public IPerson Person(string name, Sex sex = Sex.Female) =>
            Data.People.Create(new PersonData { Name = PersonName.Decode(name), Sex = sex });

        /// <summary>Closes the tree and opens the same file again, with a new database and DataManager.</summary>
        public void Reopen()
        {
            Close();
            Open();
        }

        public void Dispose()
        {
            string media = Db?.MediaDirectory;
            Close();
            foreach (string file in new[] { Path, Path + "-wal", Path + "-shm", Path + "-journal" })
                if (File.Exists(file)) File.Delete(file);
            if (media != null && Directory.Exists(media)) Directory.Delete(media, true);
        }

        private void Open()
        {
            Db = new FtmDatabaseNext(Path);
            Data = new DataManager(Db);
        }

        private void Close()
        {
            Data?.Dispose();
            Db?.Close();
            Db?.Dispose();
            Data = null;
            Db = null;
        }
    }
}
