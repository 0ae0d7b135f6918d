using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using FTM.Data.CommandDescription;
using FTM.Data.NextDB;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Tests
{
    /// <summary>
    /// A new tree file in the temp folder, opened as the program opens it: the database and the
    /// DataManager over it. Dispose closes both and deletes the file, its media folder and the test's files.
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

        /// <summary>A folder for the test's own files (not the tree's media folder), made on first use.</summary>
        public string FilesDirectory => Directory.CreateDirectory(Path + "-files").FullName;

        /// <summary>A new person of the tree, named as stored ("Ann /Lee/").</summary>
        public IPerson Person(string name, Sex sex = Sex.Female) =>
            Data.People.Create(new PersonData { Name = PersonName.Decode(name), Sex = sex });

        /// <summary>The data of a fact as the fact editor gives it: date, place and text as typed, each optional.</summary>
        public FactData FactData(FactTypeID type, string date, string place = null, string text = null) =>
            new FactData(new FactTypeData(Data.FactTypes.Get(type)), text == null ? null : new Text(text),
                date == null ? null : Date.Parse(date), place == null ? null : new Place { Name = new PlaceName(place) });

        /// <summary>A new fact of the owner, made through BusinessRules (no undo step of its own).</summary>
        public IFact Fact(IFactContainer owner, FactTypeID type, string date, string place = null, string text = null) =>
            BusinessRules.Facts.CreateFact(owner, FactData(type, date, place, text));

        /// <summary>The focus person and the spouse in a new union.</summary>
        public IRelationship Marry(IPerson focus, IPerson spouse) =>
            BusinessRules.Relationships.AttachSpouse(new FamilyInfo { FocusPerson = focus }, spouse, "E", Data).Union;

        /// <summary>A text file of the test's files folder.</summary>
        public string WriteFile(string name, string text = "a story")
        {
            string path = System.IO.Path.Combine(FilesDirectory, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A PNG image of the test's files folder, one colour all over.</summary>
        public string Image(string name, int width = 4, int height = 4)
        {
            string path = System.IO.Path.Combine(FilesDirectory, name);
            using (var bitmap = new Bitmap(width, height))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(Color.SteelBlue);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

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
            try
            {
                if (Directory.Exists(Path + "-files")) Directory.Delete(Path + "-files", true);
            }
            catch (IOException)
            {
            }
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

    /// <summary>
    /// Base of the test classes that work on a tree: each test starts on a fresh CommandManager
    /// (so the classes go in the "CommandManager" collection) and a new TestTree, closed on Dispose.
    /// </summary>
    public abstract class TreeTestBase : IDisposable
    {
        protected readonly TestTree _tree;

        protected TreeTestBase()
        {
            CommandManager.Current = new CommandManager();
            _tree = new TestTree();
        }

        protected DataManager Dm => _tree.Data;

        protected static CommandManager Commands => CommandManager.Current;

        public virtual void Dispose() => _tree.Dispose();

        protected static string Render(string node) => ConvertHelper.ConvertFromNodeToString(node);

        /// <summary>The description of the last undo step.</summary>
        protected static string LastDescription() => Render(((MacroCommand)Commands.UndoCommand).Description);

        protected static NoteManager Notes(object container) => ((INoteContainer)container).Notes;
    }
}
