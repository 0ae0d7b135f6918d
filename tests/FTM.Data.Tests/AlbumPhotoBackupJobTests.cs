/*
 * xUnit tests that run the program's commands on a temporary tree (from TreeTestBase) and check
 * both the files on disk and the undo/redo history in Commands. The constructor points the static
 * FileUtils.FtmTreeDataFilePath at the test tree, and Dispose restores it. The class therefore
 * belongs to the "CommandManager" collection, whose tests xUnit runs one at a time. Helpers create
 * media records whose files are written under the tree, such as tap stories as serialized
 * AWTapData. They read results straight back from disk, so each assertion checks what was saved
 * and not only what is held in memory.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using FTM.Data.AlbumWalk;
using FTM.Data.Commands;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Media;
using FTM.Data.Commands.Person;
using FTM.Data.Commands.TapMedia;
using FTM.Shared;
using FTM.Shared.AlbumWalk;
using FTM.Shared.AlbumWalk.SerializationModels;
using Newtonsoft.Json;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>
    /// Album-walk (tap) stories, person photos, media backups and new files,
    /// run on a tree as the program runs them.
    /// </summary>
    [Collection("CommandManager")]
    public class AlbumPhotoBackupJobTests : TreeTestBase
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the path before the
        /// constructor replaces it.
        /// </summary>
        private readonly string _treePathBefore = FileUtils.FtmTreeDataFilePath;

        /// <summary>The new tree is made the open tree of the program (its media folder holds profiles and backups).</summary>
        public AlbumPhotoBackupJobTests() => FileUtils.FtmTreeDataFilePath = _tree.Path;

        public override void Dispose()
        {
            // Restored before base.Dispose, so later tests start with the path they had before.
            FileUtils.FtmTreeDataFilePath = _treePathBefore;
            base.Dispose();
        }

        // ---- tap-story spots ----

        [Fact]
        public void SpotMoveIsSavedToTheTapFileAndUndoneAndAnUnchangedValueOrUnknownSpotRecordsNoStep()
        {
            var media = CreateTapMedia(new AWTapSpot { Id = "s1", Center = "10,10", Radius = 5 });
            var pool = new AlbumWalkTapFilePool(Dm);
            // Registering values equal to the current ones, or a spot ID that does not exist, must
            // add no undo step.
            AlbumWalkUndoHelper.RegisterCenterChange(pool, media, "s1", "10,10");
            AlbumWalkUndoHelper.RegisterRadiusChange(pool, media, "s1", 5);
            AlbumWalkUndoHelper.RegisterRadiusChange(pool, media, "missing", 9);
            Assert.False(Commands.CanUndo);

            // A real change is written to the tap file at once and recorded as one step.
            AlbumWalkUndoHelper.RegisterCenterChange(pool, media, "s1", "20,30");
            Assert.Equal("20,30", ReadSpot(media).Center);
            Assert.Equal("Story spot moved", LastDescription());

            Commands.Undo();
            Assert.Equal("10,10", ReadSpot(media).Center);
            Commands.Redo();
            Assert.Equal("20,30", ReadSpot(media).Center);
        }

        [Fact]
        public void SpotEditsAreSavedAfterAPauseAndADragIsOneUndoStep()
        {
            var media = CreateTapMedia(new AWTapSpot { Id = "s1", Center = "10,10", Radius = 5 });
            var tapFile = new AlbumWalkTapFilePool(Dm)[media];

            // None of these three edits reach the file at once, which the next assertion checks.
            tapFile.SetStorySpotCenter("s1", "11,11", true);
            tapFile.SetStorySpotCenter("s1", "12,12", true);
            tapFile.SetStorySpotRadius("s1", 8, true);
            Assert.Equal("10,10", ReadSpot(media).Center);

            // The aggregator saves on its timer, 1 s after the last change, and then stamps the media with the file's time.
            var watch = Stopwatch.StartNew();
            // Polls every 50 ms, for up to 5 s, until the file shows radius 8 and the media's
            // modified time matches the file's write time. TryReadSpot gives null while the file
            // is locked, so the loop simply continues.
            while (!(TryReadSpot(media)?.Radius == 8 && media.FileModifiedTime == File.GetLastWriteTimeUtc(media.Filename)))
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "the spot changes were not saved");
                Thread.Sleep(50);
            }
            Assert.Equal("12,12", ReadSpot(media).Center);

            // The first undo restores only the radius, and the second returns both center moves to
            // 10,10. CanUndo false then proves the two moves became one step and the radius change
            // another.
            Commands.Undo();
            Assert.Equal(5, ReadSpot(media).Radius);
            Assert.Equal("12,12", ReadSpot(media).Center);
            Commands.Undo();
            Assert.Equal("10,10", ReadSpot(media).Center);
            Assert.False(Commands.CanUndo);
        }

        [Fact]
        public void LinkedPersonIsStoredByGuidResolvedFromTheTreeAndUndone()
        {
            var ann = _tree.Person("Ann /Lee/");
            var tom = _tree.Person("Tom /Lee/", Sex.Male);
            var media = CreateTapMedia(new AWTapSpot { Id = "s1", Center = "10,10", Radius = 5 });
            var tapFile = new AlbumWalkTapFilePool(Dm)[media];

            // Three steps are recorded in all: link Ann, unlink Ann, link Tom.
            tapFile.SetStorySpotLinkedPerson("s1", ann, true);
            tapFile.SetStorySpotLinkedPerson("s1", tom, true);
            Assert.Equal((Guid)tom.PID, ReadSpot(media).Metadata.LinkedPersonGuid);
            // A fresh pool re-reads the file and resolves the stored GUID back to Tom's person.
            var reloaded = new AlbumWalkTapFilePool(Dm)[media].TapData.TapFile.Spots.Single();
            Assert.Equal(tom.ID, reloaded.Metadata.LinkedPerson.ID);

            // A change of person is two steps: unlink the old one, link the new one.
            Commands.Undo();
            Assert.Null(ReadSpot(media).Metadata.LinkedPersonGuid);
            Commands.Undo();
            Assert.Equal((Guid)ann.PID, ReadSpot(media).Metadata.LinkedPersonGuid);
            Commands.Undo();
            Assert.Null(ReadSpot(media).Metadata.LinkedPersonGuid);
        }

        [Fact]
        public void PoolKeepsOneTapFilePerMediaUntilCleared()
        {
            var media = CreateTapMedia(new AWTapSpot { Id = "s1", Center = "10,10", Radius = 5 });
            var pool = new AlbumWalkTapFilePool(Dm);

            var tapFile = pool[media];
            var image = tapFile.ImageFilePath;
            // The indexer hands out one tap file per media, and CreateTemporary on the same file
            // name returns that pooled instance. A media with an empty file name gives null.
            Assert.Same(tapFile, pool[media]);
            Assert.Same(media, pool.GetAssociatedMedia(tapFile));
            Assert.Same(tapFile, pool.CreateTemporary(media.Filename));
            Assert.Null(pool[Dm.Media.Create(new MediaData { Filename = "" })]);

            // Clearing invalidates the tap file and deletes its extracted image, so the next
            // lookup builds a new one.
            pool.Clear(media.Filename);
            Assert.False(tapFile.IsValid);
            Assert.False(File.Exists(image));
            Assert.NotSame(tapFile, pool[media]);
        }

        // ---- tap background ----

        [Fact]
        public void TapBackgroundIsReplacedAndRevertedWithUndo()
        {
            var media = CreateTapMedia(new AWTapSpot { Id = "s1", Center = "10,10", Radius = 5 });
            // Stores "old" as the base64 background inside the tap JSON.
            WriteImage(media, "old");
            var pool = new AlbumWalkTapFilePool(Dm);
            var newImage = _tree.WriteFile("new.jpg", "new");

            using (MediaCommandCreator.Create<CommandReplaceTapMediaBackground>(media))
                Commands.Execute(new CommandReplaceTapBackgroundMedia(pool, media, newImage));
            Assert.Equal("new", ReadImage(media));
            Assert.True(pool[media].HasBackup);
            Assert.Equal("Story background replaced", LastDescription());

            using (MediaCommandCreator.Create<CommandRestoreTapMediaBackground>(media))
                Commands.Execute(new CommandRevertTapBackgroundMedia(pool, media));
            Assert.Equal("old", ReadImage(media));
            Assert.False(pool[media].HasBackup);

            // The first undo reverses the revert, bringing back "new" with its backup. The second
            // reverses the replace, and Redo re-applies it.
            Commands.Undo();
            Assert.Equal("new", ReadImage(media));
            Assert.True(pool[media].HasBackup);
            Commands.Undo();
            Assert.Equal("old", ReadImage(media));
            Assert.False(pool[media].HasBackup);
            Commands.Redo();
            Assert.Equal("new", ReadImage(media));
        }

        // ---- album-walk node ----

        [Fact]
        public void AlbumNodeReadsItsAlbumAndFilesFromTheTree()
        {
            // The album is an ImageFile record with a .tap name. The story is AW-typed and points
            // to it through ParentID.
            var album = Dm.Media.Create(new MediaData { Filename = Path.Combine(_tree.FilesDirectory, "trip.tap"), FileType = FileTypeEnum.ImageFile });
            var story = Dm.Media.Create(new MediaData { Filename = Path.Combine(_tree.FilesDirectory, "day1.tap"), FileType = FileTypeEnum.AW, ParentID = (int)album.ID });
            var photo = Dm.Media.Create(new MediaData { Filename = Path.Combine(_tree.FilesDirectory, "day1.jpg"), FileType = FileTypeEnum.ImageFile });
            Execute("INSERT INTO AwNode (MediaFileID, Payload) VALUES (@p0, @p1)", (int)album.ID, "{\"title\":\"Trip\",\"id\":\"a1\"}");
            // NodeID 1 relies on the AwNode row above being the first one in the fresh tree.
            Execute("INSERT INTO AwNodeMedia (NodeID, FileName) VALUES (@p0, @p1)", 1, "p1.jpg");

            var node = ((IFtmAwNodeContainer)album).FtmAwNode;
            Assert.Equal(AlbumWalkNodeType.AWTap, node.Type);
            Assert.Equal("Trip", node.AWAlbum.Title);
            Assert.Equal("a1", node.AWAlbum.Id);
            // Album files named in AwNodeMedia resolve under the media folder's Albums subfolder.
            Assert.Equal(new[] { Path.Combine(_tree.Db.MediaDirectory, "Albums", "p1.jpg") }, node.AlbumMediaFiles);
            Assert.Equal(new[] { story.ID }, node.AlbumTapMediaFiles.Select(m => m.ID));
            Assert.Equal("Trip", ((AlbumWalkTapFile)new AlbumWalkTapFilePool(Dm)[story]).Album.Title);
            Assert.Equal(AlbumWalkNodeType.AWTap, ((IFtmAwNodeContainer)story).FtmAwNode.Type);
            // A plain photo with no node row and no album parent has no node.
            Assert.Null(((IFtmAwNodeContainer)photo).FtmAwNode);
        }

        // ---- person photo ----

        [Fact]
        public void PhotoIsCroppedIntoThePersonProfilesFolderKeptInTheTreeAndUndone()
        {
            var ann = (FtmPerson)_tree.Person("Ann /Lee/");
            var photo = CreateImageMedia("ann.png", 40, 30);
            var profile = PersonProfilesUtil.ConstructMediaPath((int)ann.ID);
            // The profile path is <media folder>/Person Profiles/<person ID>.png.
            Assert.Equal(Path.Combine(_tree.Db.MediaDirectory, "Person Profiles", ann.ID + ".png"), profile);

            // Cropping x 10, y 5, 20 x 15 from the 40 x 30 photo must give a 20 x 15 profile
            // image.
            Crop<CommandSetPhoto>(ann, photo, 10, 5, 20, 15);

            var shown = ((IPerson)ann).Photo;
            Assert.Equal(profile, shown.Filename);
            Assert.Equal(photo.ID, ((IFtmCroppedMedia)shown).SourceMedia.ID);
            Assert.Equal(new Size(20, 15), ImageSize(profile));

            Commands.Undo();
            Assert.Null(((IPerson)ann).Photo);
            Commands.Redo();
            Assert.Equal(profile, ((IPerson)ann).Photo.Filename);

            // After reopening, the stored crop hash must equal the MD5 of the profile file, which
            // shows the crop record was saved.
            _tree.Reopen();
            var reopened = (IPerson)Dm.People.Get(ann.ID);
            Assert.Equal(profile, reopened.Photo.Filename);
            Assert.Equal(HashUtil.GetFileMd5(profile), ((FtmPerson)reopened).PreferredMediaFileCrop.CroppedFileHash);
        }

        [Fact]
        public void EditedAndRemovedPhotoAreUndone()
        {
            var ann = (FtmPerson)_tree.Person("Ann /Lee/");
            var photo = CreateImageMedia("ann.png", 40, 30);
            var profile = PersonProfilesUtil.ConstructMediaPath((int)ann.ID);
            Crop<CommandSetPhoto>(ann, photo, 10, 5, 20, 15);

            Crop<CommandEditPhoto>(ann, photo, 0, 0, 8, 6);
            Assert.Equal(new Size(8, 6), ImageSize(((IPerson)ann).Photo.Filename));

            // Setting Photo to null inside a CommandRemovePhoto scope also deletes the profile
            // file.
            using (PersonCommandCreator.Create<CommandRemovePhoto>("Ann Lee", (int)ann.ID))
                ((IPerson)ann).Photo = null;
            Assert.Null(((IPerson)ann).Photo);
            Assert.False(File.Exists(profile));

            // Each undo brings back the previous crop's image: 8 x 6 after the first, 20 x 15
            // after the second.
            Commands.Undo();
            Assert.Equal(profile, ((IPerson)ann).Photo.Filename);
            Assert.Equal(new Size(8, 6), ImageSize(profile));
            Commands.Undo();
            Assert.Equal(profile, ((IPerson)ann).Photo.Filename);
            Assert.Equal(new Size(20, 15), ImageSize(profile));
        }

        // ---- media backup ----

        [Fact]
        public void ReplacedMediaIsBackedUpAndRevertedWithUndo()
        {
            var media = CreateTextMedia("a.jpg", "original");
            var edited = _tree.WriteFile("edited.jpg", "edited");

            // Replacing copies the edited file over the media file. The original is kept under
            // Darkroom Originals as name(ID).ext and recorded in the tree.
            Commands.Execute(new CommandReplaceMedia(edited, media));
            Assert.Equal("edited", File.ReadAllText(media.Filename));
            Assert.Equal(Path.Combine(_tree.Db.MediaDirectory, "Darkroom Originals", $"a({media.ID}).jpg"), media.Backuper.GetBackupPath());
            Assert.Equal("original", File.ReadAllText(media.Backuper.GetBackupPath()));
            Assert.NotNull(_tree.Db.DbMediaFileOriginalManager.GetByMediaFileId((int)media.ID));

            // Reverting restores the original and removes both the backup file and its record.
            Commands.Execute(new CommandRevertMedia(media));
            Assert.Equal("original", File.ReadAllText(media.Filename));
            Assert.False(media.Backuper.IsBackupExists());
            Assert.Null(_tree.Db.DbMediaFileOriginalManager.GetByMediaFileId((int)media.ID));

            Commands.Undo();
            Assert.Equal("edited", File.ReadAllText(media.Filename));
            Assert.True(media.Backuper.IsBackupExists());
            Commands.Undo();
            Assert.Equal("original", File.ReadAllText(media.Filename));
            Assert.False(media.Backuper.IsBackupExists());
        }

        [Fact]
        public void BackupThatExistedBeforeSurvivesUndoAndEmptyNameMediaKeepsNoFile()
        {
            var media = CreateTextMedia("a.jpg", "original");
            Commands.Execute(new CommandReplaceMedia(_tree.WriteFile("first.jpg", "first"), media));
            // The second replace keeps the first backup, so the backup still holds the original
            // and not "first".
            Commands.Execute(new CommandReplaceMedia(_tree.WriteFile("second.jpg", "second"), media));
            Assert.Equal("original", File.ReadAllText(media.Backuper.GetBackupPath()));

            // Undoing the second replace must not delete a backup that existed before it.
            Commands.Undo();
            Assert.Equal("first", File.ReadAllText(media.Filename));
            Assert.Equal("original", File.ReadAllText(media.Backuper.GetBackupPath()));

            // A media without a file name has no backup file; deleting its backup drops only the tree's record.
            var empty = new EmptyNameMediaBackupController((int)media.ID, _tree.Db.DbMediaFileOriginalManager);
            Assert.False(empty.IsBackupExists());
            // Each call gives a new temporary path.
            Assert.NotEqual(empty.GetTempFilePath(), empty.GetTempFilePath());
            // fileOnly keeps the tree's backup record; the call without it removes the record.
            empty.DeleteBackup(fileOnly: true);
            Assert.NotNull(_tree.Db.DbMediaFileOriginalManager.GetByMediaFileId((int)media.ID));
            empty.DeleteBackup();
            Assert.Null(_tree.Db.DbMediaFileOriginalManager.GetByMediaFileId((int)media.ID));
        }

        // ---- new file ----

        [Fact]
        public void NewFileIsRecordedThenUndoneToTheTempFolderAndRedone()
        {
            // A unique name lets the temp-folder search find only this test's file.
            var name = "new-" + Guid.NewGuid().ToString("N") + ".txt";
            var path = _tree.WriteFile(name, "made");

            Commands.Execute(new CommandAddNewFile(new[] { path }));
            Assert.Equal("made", File.ReadAllText(path));
            Assert.True(Commands.CanUndo);

            // Undo moves the file into the temp root under a name ending in _<name>, and Redo
            // moves it back, leaving no copy behind.
            Commands.Undo();
            Assert.False(File.Exists(path));
            Assert.Equal("made", File.ReadAllText(Directory.GetFiles(FileUtils.TempRoot, "*_" + name, SearchOption.AllDirectories).Single()));
            Commands.Redo();
            Assert.Equal("made", File.ReadAllText(path));
            Assert.Empty(Directory.GetFiles(FileUtils.TempRoot, "*_" + name, SearchOption.AllDirectories));
        }

        // ---- helpers ----

        private IMedia CreateTextMedia(string name, string text) =>
            Dm.Media.Create(new MediaData { Filename = _tree.WriteFile(name, text), FileType = FileTypeEnum.ImageFile });

        private IMedia CreateTapMedia(params AWTapSpot[] spots)
        {
            var data = new AWTapData();
            data.TapFile.Spots.AddRange(spots);
            // Every tap story in a test is written to the same story.tap file under the tree.
            var path = _tree.WriteFile("story.tap", JsonConvert.SerializeObject(data));
            return Dm.Media.Create(new MediaData { Filename = path, FileType = FileTypeEnum.AW });
        }

        private IMedia CreateImageMedia(string name, int width, int height) =>
            Dm.Media.Create(new MediaData { Filename = _tree.Image(name, width, height), FileType = FileTypeEnum.ImageFile });

        /// <summary>Crops the 40 x 30 photo into the person's picture under the photo command T, as the photo dialog does.</summary>
        private static void Crop<T>(FtmPerson person, IMedia photo, int x, int y, int width, int height) where T : class, IPersonCommand
        {
            // The using scope around the crop records it as one photo command of type T.
            using (PersonCommandCreator.Create<T>("Ann Lee", (int)person.ID))
            {
                person.UpdateCroppedMedia(photo, new CropRect(x, y, width, height, 40, 30, photo.FileHash));
                person.RefreshPersonPhoto(null, true);
            }
        }

        private static Size ImageSize(string path)
        {
            // Bitmap keeps its file locked while alive, so it is disposed at once, before later
            // steps replace or delete the profile.
            using (var bitmap = new Bitmap(path))
                return bitmap.Size;
        }

        /// <summary>Writes rows nothing in the library writes (album-walk nodes come with the tree).</summary>
        private void Execute(string sql, params object[] args)
        {
            // Parameters bind in order to @p0, @p1 and so on.
            using (var cmd = _tree.Db.CreateCommand(sql, args))
                cmd.ExecuteNonQuery();
        }

        private static AWTapData ReadTap(IMedia media) => JsonConvert.DeserializeObject<AWTapData>(File.ReadAllText(media.Filename));

        private static AWTapSpot ReadSpot(IMedia media) => ReadTap(media).TapFile.Spots.Single();

        /// <summary>The spot, or null while the file is being written.</summary>
        private static AWTapSpot TryReadSpot(IMedia media)
        {
            try
            {
                return ReadSpot(media);
            }
            catch (IOException)
            {
                return null;
            }
        }

        private static void WriteImage(IMedia media, string text)
        {
            var data = ReadTap(media);
            // The background is stored as base64 text inside the tap JSON, which ReadImage decodes
            // again.
            data.ImageName = "bg.jpg";
            data.ImageData = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
            File.WriteAllText(media.Filename, JsonConvert.SerializeObject(data));
        }

        private static string ReadImage(IMedia media) => Encoding.UTF8.GetString(Convert.FromBase64String(ReadTap(media).ImageData));
    }
}
