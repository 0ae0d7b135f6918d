/*
 * Tests the media and category jobs on a new tree whose files are small images and text files
 * created through _tree. Each change is made inside a using block around a command from
 * MediaCommandCreator or CategoryCommandCreator. The test then calls Commands.Undo and Redo to
 * check that the step can be reversed. The helpers AddMedia, AddCategory and Link wrap the same
 * pattern that the tests repeat inline. Further tests query the media manager's finders, filters,
 * sorted lists, deep owner lists and stored file hashes directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.Commands.Category;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Media;
using FTM.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>The media jobs (39 to 42, 44, 45) on a new tree, with small files written to a temp folder.</summary>
    [Collection("CommandManager")]
    public sealed class MediaJobTests : TreeTestBase
    {
        /// <summary>Adds the files to the tree as the media page does.</summary>
        private IList<IMedia> AddMedia(IList<string> categories, params string[] files)
        {
            // The command is created before the media exist, then handed the added items through
            // UpdateCommand so that it knows what to remove on undo.
            using (var command = MediaCommandCreator.Create<CommandAddMedia>())
            {
                // The categories list may be null, and several tests pass null to add media
                // without any category.
                var added = BusinessRules.Media.Add(Dm, files, categories, 0);
                command.UpdateCommand(added);
                return added;
            }
        }

        private void AddCategory(string name)
        {
            using (var command = CategoryCommandCreator.Create<CommandAddCategory>(name))
            {
                // GetCategories() with no type returns the media category list. The new ID can
                // only be looked up after the name has been added.
                Dm.GetCategories().Add(name);
                command.UpdateCommand(Dm.GetCategoryId(CategoryType.Media, name));
            }
        }

        private static void Link(IMediaContainer owner, params IMedia[] media)
        {
            // The link is made inside the command's using block, which lets Undo and Redo in the
            // tests reverse it.
            using (MediaCommandCreator.Create<CommandLinkMedia>(media, owner))
                BusinessRules.Media.Link(owner, media);
        }

        /// <summary>
        /// Persons, facts, citations and master sources are all cast this way to reach their media
        /// lists.
        /// </summary>
        private static IMediaContainer Owner(object owner) => (IMediaContainer)owner;

        /// <summary>The names a media list shows: a folder's caption, a file's name.</summary>
        private static string[] Names(IFtmSortedList<IMedia> list) =>
            Enumerable.Range(0, list.Count).Select(i => list[i].IsFolder ? list[i].Caption : Path.GetFileName(list[i].Filename)).ToArray();

        /// <summary>
        /// The program starts the kinship load when it opens a tree; that load also hooks the tag
        /// saves that refresh the category lists. Reading Relationships waits for it.
        /// </summary>
        private void StartKinshipAsTheProgramDoes()
        {
            Dm.BeginInitializeKinship();
            Assert.NotNull(Dm.Relationships);
        }

        // ---- add media files ----

        [Fact]
        public void AddedFilesBecomeMediaWithTheirCategoriesAndUndoRemovesThem()
        {
            AddCategory("Family");
            // Both files exist on disk before they are added, because adding takes existing file
            // paths.
            string photo = _tree.Image("photo.png"), story = _tree.WriteFile("story.txt");

            var added = AddMedia(new[] { "Family" }, photo, story);

            Assert.Equal(new[] { photo, story }, added.Select(m => m.Filename));
            Assert.All(added, m => Assert.Equal(new[] { "Family" }, m.Categories));
            Assert.Equal(2, Dm.Media.Count);
            // A category counts as used only while some media item carries it.
            Assert.True(Dm.IsCategoryUsed(CategoryType.Media, "Family"));

            Commands.Undo();
            Assert.Equal(0, Dm.Media.Count);
            Assert.False(Dm.IsCategoryUsed(CategoryType.Media, "Family"));

            // After Redo the media is found again under its first ID, with its category restored.
            Commands.Redo();
            Assert.Equal(new[] { "Family" }, Dm.Media.Get(added[1].ID).Categories);
        }

        // ---- delete media ----

        [Fact]
        public void DeletedMediaLoseLinksAndFileAndUndoBringsThemBack()
        {
            AddCategory("Family");
            string photo = _tree.Image("photo.png");
            var media = AddMedia(new[] { "Family" }, photo);
            var ann = _tree.Person("Ann /Lee/");
            Link(Owner(ann), media[0]);

            using (MediaCommandCreator.Create<CommandDeleteMedia>(media))
            {
                // With the fifth argument true, the file on disk is removed as well. Deleting also
                // strips Ann's link and leaves the category unused, and undo brings back the file,
                // the category and the link.
                var deleted = BusinessRules.Media.Delete(Dm, Dm, media, null, true);
                Assert.Equal(media, deleted);
            }

            Assert.Equal(0, Dm.Media.Count);
            Assert.Equal(0, Owner(ann).Media.Count);
            Assert.False(File.Exists(photo));
            Assert.False(Dm.IsCategoryUsed(CategoryType.Media, "Family"));

            Commands.Undo();
            Assert.True(File.Exists(photo));
            var back = Dm.Media.Get(media[0].ID);
            Assert.Equal(photo, back.Filename);
            Assert.Equal(new[] { "Family" }, back.Categories);
            Assert.Equal(new[] { media[0].ID }, Owner(ann).Media.GetAll().Select(m => m.ID));
        }

        [Fact]
        public void DeleteStopsAtCancellationKeepingWhatItDidAndReportsProgress()
        {
            string first = _tree.Image("first.png"), second = _tree.Image("second.png");
            var media = AddMedia(null, first, second);
            var progress = new List<string>();
            var cancel = new CancellationTokenSource();

            IList<IMedia> deleted;
            using (MediaCommandCreator.Create<CommandDeleteMedia>(media))
            {
                // The callback receives a 1-based position and the total. Cancelling inside the
                // first callback stops the loop before the second item. The first item stays
                // deleted and is the only one returned.
                deleted = BusinessRules.Media.Delete(Dm, Dm, media, null, false, cancel.Token, (n, count, caption) =>
                {
                    progress.Add(n + "/" + count);
                    cancel.Cancel();
                });
            }

            Assert.Equal(new[] { "1/2" }, progress);
            Assert.Equal(new[] { media[0].ID }, deleted.Select(m => m.ID));
            Assert.Equal(new[] { media[1].ID }, Dm.Media.GetAll().Select(m => m.ID));
            // Without recycling, the files stay where they are.
            Assert.True(File.Exists(first));
        }

        // ---- link and unlink media ----

        [Fact]
        public void LinkedMediaIsListedByItsOwnerAndUndoUnlinksIt()
        {
            var media = AddMedia(null, _tree.Image("a.png"), _tree.WriteFile("b.txt"));
            var ann = _tree.Person("Ann /Lee/");

            Link(Owner(ann), media.ToArray());

            Assert.Equal(2, Owner(ann).Media.Count);
            // GetReferences yields one entry per owner link, and each entry exposes that owner
            // through IOwned.
            var reference = Assert.Single(Dm.Media.GetReferences(media[0]));
            Assert.Equal(ann.ID, ((IPerson)((IOwned)reference).Owner).ID);

            Commands.Undo();
            Assert.Equal(0, Owner(ann).Media.Count);
            Assert.Empty(Dm.Media.GetReferences(media[0]));

            Commands.Redo();
            // What Ann's media list returns is her link to the media, and that link is what Unlink
            // is given.
            var linked = Owner(ann).Media.Get(media[1].ID);
            using (MediaCommandCreator.Create<CommandUnlinkMedia>(new[] { linked }, Owner(ann)))
                BusinessRules.Media.Unlink(Owner(ann), new[] { linked });
            Assert.Equal(new[] { media[0].ID }, Owner(ann).Media.GetAll().Select(m => m.ID));
            // Unlinking keeps the media in the tree.
            Assert.Equal(2, Dm.Media.Count);

            Commands.Undo();
            Assert.Equal(2, Owner(ann).Media.Count);
        }

        [Fact]
        public void UnlinkFromAFactDetachesMediaThatTheFactsCitationOwns()
        {
            var ann = _tree.Person("Ann /Lee/");
            // A new person comes with at least one fact. The media is linked to a citation on that
            // fact, not to the fact itself.
            var fact = ((IFactContainer)ann).Facts.GetAll().First();
            var census = Dm.MasterSources.Create(new MasterSourceData { Title = "Census" });
            var citation = ((ICitationContainer)fact).Citations.Create(new CitationData { MasterSourceID = (int)census.ID, CitationText = "p. 4" });
            var media = AddMedia(null, _tree.WriteFile("deed.pdf"));
            Link(Owner(citation), media[0]);

            // With true, the fact's list also includes media owned by its citations, as the
            // asserted ICitation owner shows.
            var shownOnFact = Owner(fact).Media.GetAll(true);
            Assert.IsAssignableFrom<ICitation>(((IOwned)Assert.Single(shownOnFact)).Owner);

            // Unlinking through the fact removes the media from the citation that owns it.
            using (MediaCommandCreator.Create<CommandUnlinkMedia>(shownOnFact, Owner(fact)))
                BusinessRules.Media.Unlink(Owner(fact), shownOnFact);

            Assert.Equal(0, Owner(citation).Media.Count);
            Commands.Undo();
            Assert.Equal(1, Owner(citation).Media.Count);
        }

        // ---- edit, rename, relink; folders ----

        [Fact]
        public void EditedMediaValuesAreUndoneUnlessTheEditIsNotUndoable()
        {
            var media = AddMedia(null, _tree.Image("a.png"))[0];

            // Changes made to the media inside the block become one undoable step.
            using (MediaCommandCreator.Create<CommandEditMedia>(new[] { media }, historyEnable: true, undoable: true))
            {
                media.Caption = "Grandma";
                media.Description = "On the porch";
                media.Date = "1921";
                media.IsPrivate = true;
            }

            var edited = Dm.Media.Get(media.ID);
            Assert.Equal(new object[] { "Grandma", "On the porch", "1921", true }, new object[] { edited.Caption, edited.Description, edited.Date, edited.IsPrivate });

            Commands.Undo();
            // Undo brings the caption and description back to empty strings and IsPrivate back to
            // false.
            Assert.Equal(new object[] { "", "", false }, new object[] { edited.Caption, edited.Description, edited.IsPrivate });

            // After the undo, the top of the undo stack is the step that added the media.
            var addStep = Commands.UndoCommand;
            using (MediaCommandCreator.Create<CommandEditMedia>(new[] { media }, historyEnable: false, undoable: false))
                media.Caption = "Kept";
            // A command that is not undoable adds no step to the undo stack, yet its change stays
            // in the media.
            Assert.Same(addStep, Commands.UndoCommand);
            Assert.Equal("Kept", Dm.Media.Get(media.ID).Caption);
        }

        [Fact]
        public void RenameMovesTheFileAndUndoMovesItBack()
        {
            string photo = _tree.Image("photo.png"), renamed = Path.Combine(_tree.FilesDirectory, "grandma.png");
            var media = AddMedia(null, photo)[0];

            // Rename returns true and moves the file itself on disk, not only the stored name.
            using (MediaCommandCreator.Create<CommandRenameMedia>(new[] { media }))
                Assert.True(BusinessRules.Media.Rename(media, renamed));

            Assert.Equal(renamed, Dm.Media.Get(media.ID).Filename);
            Assert.True(File.Exists(renamed));
            Assert.False(File.Exists(photo));

            Commands.Undo();
            Assert.Equal(photo, Dm.Media.Get(media.ID).Filename);
            Assert.True(File.Exists(photo));
            Assert.False(File.Exists(renamed));
        }

        [Fact]
        public void RelinkPointsMediaAtAnotherFileAndClearsItsHashUntilUndone()
        {
            // The two files get different contents, so their hashes differ.
            string old = _tree.WriteFile("old.txt"), moved = _tree.WriteFile("moved.txt", "other");
            var media = AddMedia(null, old)[0];
            ((FtmMedia)media).SetFileHash(((FtmMedia)media).CalculateFileHash());

            using (MediaCommandCreator.Create<CommandRelinkMedia>(new[] { media }))
                media.Filename = moved;

            Assert.Equal(moved, Dm.Media.Get(media.ID).Filename);
            Assert.Null(media.FileHash);
            // Relinking only repoints the media and leaves the old file in place.
            Assert.True(File.Exists(old));

            Commands.Undo();
            Assert.Equal(old, Dm.Media.Get(media.ID).Filename);
            // Undo restores both the file name and the stored hash, so the media matches the old
            // file again.
            Assert.True(((FtmMedia)media).IsEqual(old));
        }

        [Fact]
        public async Task FolderHoldsItsMediaAndUndoRemovesIt()
        {
            var media = AddMedia(null, _tree.Image("a.png"))[0];

            IMedia folder;
            // This command takes the folder caption. Setting ParentId inside the same block makes
            // the move part of the same undo step.
            using (var command = MediaCommandCreator.Create("Album"))
            {
                folder = Dm.Media.CreateFolder("Album", 0);
                command.UpdateCommand(new[] { folder });
                media.ParentId = folder.ID;
            }

            Assert.True(folder.IsFolder);
            Assert.Equal(new[] { media.ID }, folder.ChildMedia.Select(m => m.ID));
            Assert.Equal("Album", media.Parent.Caption);
            Assert.Equal(new[] { "Album" }, Names(await ((IFtmMediaManager)Dm.Media).GetSortedAlbums()));
            // Folders are not counted as media.
            Assert.Equal(1, Dm.Media.Count);

            Commands.Undo();
            Assert.Null(Dm.Media.Get(folder.ID));
            // Undo removes the folder and also resets the media's ParentId to 0, which leaves it
            // with no parent.
            Assert.Equal(0, media.ParentId);
            Assert.Null(media.Parent);
        }

        // ---- categories ----

        [Fact]
        public void CategoriesAreAddedRenamedAndRemovedWithUndo()
        {
            // Without the kinship load, the category lists would not follow the tag saves checked
            // below.
            StartKinshipAsTheProgramDoes();
            AddCategory("Family");
            int id = Dm.GetCategoryId(CategoryType.Media, "Family").Value;
            var media = AddMedia(new[] { "Family" }, _tree.Image("a.png"))[0];
            Assert.Equal(CategoryType.Media, Dm.GetCategoryTypeById(id));

            using (CategoryCommandCreator.Create<CommandEditCategory>("Kin", "Family", id))
            {
                var list = Dm.GetCategories();
                // Renaming is done through the list indexer. The new name reaches every media item
                // that carries the category.
                list[list.IndexOf("Family")] = "Kin";
            }
            Assert.Equal(new[] { "Kin" }, Dm.GetCategories());
            Assert.Equal(new[] { "Kin" }, media.Categories);

            Commands.Undo();
            Assert.Equal(new[] { "Family" }, Dm.GetCategories());
            Assert.Equal(new[] { "Family" }, media.Categories);

            using (CategoryCommandCreator.Create<CommandRemoveCategory>("Family", id))
                Dm.GetCategories().Remove("Family");
            Assert.Empty(Dm.GetCategories());
            Assert.Empty(media.Categories);
            Assert.Null(Dm.GetCategoryId(CategoryType.Media, "Family"));

            Commands.Undo();
            Assert.Equal(new[] { "Family" }, Dm.GetCategories());
            Assert.Equal(new[] { "Family" }, media.Categories);
            Assert.True(Dm.IsCategoryUsed(CategoryType.Media, "Family"));
        }

        [Fact]
        public void MediaCategoriesAttachOnlyExistingMediaTagsAndTaskCategoriesStayApart()
        {
            StartKinshipAsTheProgramDoes();
            AddCategory("Family");
            Dm.GetCategories(CategoryType.Task).Add("Census");
            var media = AddMedia(null, _tree.Image("a.png"))[0];

            // Names that are not existing media categories are ignored. This includes a task
            // category with the same list API.
            media.Categories.Add("Unknown");
            media.Categories.Add("Census");
            Assert.Empty(media.Categories);

            media.Categories.Add("Family");
            Assert.Equal(new[] { "Family" }, media.Categories);
            media.Categories.Clear();
            Assert.Empty(media.Categories);

            Assert.Equal(new[] { "Family" }, Dm.GetCategories());
            Assert.Equal(new[] { "Census" }, Dm.GetCategories(CategoryType.Task));
            Assert.Equal(CategoryType.Task, Dm.GetCategoryTypeById(Dm.GetCategoryId(CategoryType.Task, "Census").Value));
            // An unknown ID gives null instead of an exception.
            Assert.Null(Dm.GetCategoryTypeById(999));
            // Asking whether a task category is used throws instead of returning an answer.
            Assert.Throws<NotSupportedException>(() => Dm.IsCategoryUsed(CategoryType.Task, "Census"));
        }

        // ---- queries and sorted lists ----

        [Fact]
        public void MediaIsFoundByPidFileNameCategoryTagAndNote()
        {
            AddCategory("Family");
            string photo = _tree.Image("photo.png");
            var media = AddMedia(new[] { "Family" }, photo, _tree.WriteFile("story.txt"));
            var manager = (IFtmMediaManager)Dm.Media;
            var forMerge = (IFtmMediaManagerForMerge)Dm.Media;
            // The note is added to the story file, so it is the only media found by that note's ID
            // later on.
            var note = ((INoteContainer)media[1]).Notes.Create(new NoteData { Text = "Told by Ann" });

            Assert.Equal(media[0].ID, Dm.Media.FindMedia(media[0].PID).ID);
            // The file-name search matches the name alone and ignores case. It returns plain int
            // IDs.
            Assert.Equal(new[] { (int)media[0].ID }, manager.FindMediaIdByFileName("PHOTO.png"));
            Assert.Equal(new[] { media[0].ID }, manager.FindMediaByName(photo).Select(m => m.ID));
            // With true, the full-path lookup ignores case, so the upper-cased path still finds
            // the photo. With false it does not.
            Assert.Equal(media[0].ID, Dm.Media.FindByFileName(photo.ToUpperInvariant(), true).ID);
            Assert.Null(Dm.Media.FindByFileName(photo.ToUpperInvariant(), false));
            Assert.True(manager.HasImages);
            Assert.True(manager.HasMediaOfCategory("Family"));
            Assert.False(manager.HasMediaOfCategory("Other"));
            // No category name asks whether any media has no category.
            Assert.False(manager.HasMediaOfCategory(null));
            int tagId = Dm.GetCategoryId(CategoryType.Media, "Family").Value;
            // The tag ID of a category finds every media item that carries it, which here is both
            // files.
            Assert.Equal(media.Select(m => m.ID), forMerge.GetMediaByTagId(tagId).Select(m => m.ID));
            Assert.Equal(new[] { media[1].ID }, forMerge.GetMediaByNoteId((int)note.ID).Select(m => m.ID));
        }

        [Fact]
        public async Task SortedListsSelectByKindCategoryLinkAndFolderAndFollowChanges()
        {
            AddCategory("Family");
            // The setup gives b a category and a link to Ann, puts a in a folder with no category,
            // and links the story only to a master source.
            var b = AddMedia(new[] { "Family" }, _tree.Image("b.png"))[0];
            var media = AddMedia(null, _tree.Image("a.png"), _tree.WriteFile("s.txt"));
            IMedia a = media[0], story = media[1];
            Link(Owner(_tree.Person("Ann /Lee/")), b);
            Link(Owner(Dm.MasterSources.Create(new MasterSourceData { Title = "Census" })), story);
            var folder = Dm.Media.CreateFolder("Album", 0);
            a.ParentId = folder.ID;
            var manager = (IFtmMediaManager)Dm.Media;
            var none = MediaSortedListOptions.None;

            // Without a folder option, a list holds matching media from every folder, so a is
            // listed even though it sits inside Album.
            var photos = await manager.GetSortedPhotosMedia(none);
            Assert.Equal(new[] { "a.png", "b.png" }, Names(photos));
            Assert.Equal(new[] { "s.txt" }, Names(await manager.GetSortedStoriesMedia(none)));
            Assert.Equal(new[] { "b.png" }, Names(await manager.GetSortedAssociatedMediaFilteredByCategory("Family", none)));
            Assert.Equal(new[] { "a.png", "s.txt" }, Names(await manager.GetSortedUncategorizedMedia(none)));
            // b is left out of this list because it is the only media linked to a person. In the
            // next list, only the story is left out because it alone is linked to a master source.
            Assert.Equal(new[] { "a.png", "s.txt" }, Names(await manager.GetSortedUnlinkedPersonMedia(none)));
            Assert.Equal(new[] { "a.png", "b.png" }, Names(await manager.GetSortedUnlinkedMasterSourceMedia(none)));

            // With folders, a list shows the content of one folder, folders first.
            Assert.Equal(new[] { "Album", "b.png" }, Names(await manager.GetSortedPhotosMedia(MediaSortedListOptions.IncludeFoldersFirst)));
            Assert.Equal(new[] { "a.png" }, Names(await manager.GetSortedPhotosMedia(MediaSortedListOptions.IncludeFoldersFirst, folder.ID)));

            AddMedia(null, _tree.Image("0.png"));
            // The photos list fetched earlier picks up the new file by itself and keeps its name
            // order.
            Assert.Equal(new[] { "0.png", "a.png", "b.png" }, Names(photos));
        }

        [Fact]
        public async Task OwnerMediaReachesFactsAndCitationsOnlyWhenDeep()
        {
            var ann = _tree.Person("Ann /Lee/");
            var fact = ((IFactContainer)ann).Facts.GetAll().First();
            var census = Dm.MasterSources.Create(new MasterSourceData { Title = "Census" });
            var citation = ((ICitationContainer)fact).Citations.Create(new CitationData { MasterSourceID = (int)census.ID, CitationText = "p. 4" });
            var media = AddMedia(null, _tree.Image("p.png"), _tree.Image("f.png"), _tree.WriteFile("d.pdf"));
            // Each of the three media has a different owner level: Ann herself, her fact, and the
            // fact's citation.
            Link(Owner(ann), media[0]);
            Link(Owner(fact), media[1]);
            Link(Owner(citation), media[2]);
            var annMedia = (IMediaManager)Owner(ann).Media;
            IDataService ds = Dm;

            // Without deep, only media linked straight to Ann are counted. With deep, the count
            // also reaches her facts and their citations, giving 1 and 3.
            Assert.Equal(1, await annMedia.GetAssociatedMediaCount(deep: false));
            Assert.Equal(3, await annMedia.GetAssociatedMediaCount(deep: true));
            Assert.Equal(new[] { "d.pdf", "f.png", "p.png" }, Names(await annMedia.GetSortedAssociatedMedia(deep: true)));
            Assert.Equal(new[] { "p.png" }, Names(await annMedia.GetSortedAssociatedMedia(deep: false)));
            // The fact's own image plus the citation's file gives 2.
            Assert.Equal(2, Owner(fact).Media.GetAll(true).Count);

            // The filters return predicates over IMedia. With false only direct person links
            // count, and with true the fact and citation media count for Ann too.
            Assert.Equal(new[] { media[0].ID }, Dm.Media.FindAll(ds.FilterMedia_ByPerson(ann.ID, false)).Select(m => m.ID));
            Assert.Equal(media.Select(m => m.ID), Dm.Media.FindAll(ds.FilterMedia_ByPerson(ann.ID, true)).Select(m => m.ID).OrderBy(id => (int)id));
            // With PersonID.None, this filter picks the two media that are not linked to Ann
            // herself.
            Assert.Equal(new[] { media[1].ID, media[2].ID }, Dm.Media.FindAll(ds.FilterMedia_ByPerson(PersonID.None, false)).Select(m => m.ID));
            Assert.True(ds.FilterMedia_ByPerson(ann.ID, true)(media[1]));
            Assert.False(ds.FilterMedia_ByPerson(ann.ID, false)(media[1]));
            Assert.True(ds.FilterMedia_ByMasterSource(SourceID.Any, false)(media[2]));
        }

        [Fact]
        public async Task ReferencesOfAMediaAreSortedByTheirOwnersTitles()
        {
            var media = AddMedia(null, _tree.Image("a.png"))[0];
            Link(Owner(Dm.MasterSources.Create(new MasterSourceData { Title = "Census" })), media);
            Link(Owner(_tree.Person("Ann /Lee/")), media);

            // Ann's reference comes first even though the master source link was made first,
            // because references are ordered by owner title.
            var references = await Dm.Media.GetReferencesSortedByOwnerTitle(media.ID, "");

            var titles = Enumerable.Range(0, references.Count).Select(i => references.GetDataByIndex(i).Value.Title);
            Assert.Equal(new[] { "Ann Lee", "Census" }, titles);
        }

        [Fact]
        public void StoredHashTellsWhetherAFileIsStillTheSame()
        {
            string photo = _tree.Image("a.png");
            var media = (FtmMedia)AddMedia(null, photo)[0];
            // A freshly added media has no stored hash, so it matches no file yet.
            Assert.False(media.IsEqual(photo));

            media.SetFileHash(media.CalculateFileHash());

            Assert.Equal(media.CalculateFileHash(), ((IMedia)media).FileHash);
            Assert.True(media.IsEqual(photo));
            Assert.False(media.IsEqual(_tree.WriteFile("other.txt")));
            // Once the file's contents change, the stored hash no longer matches it.
            File.WriteAllText(photo, "changed");
            Assert.False(media.IsEqual(photo));
        }

        [Fact]
        public void MediaFiltersSelectByCategoryAndType()
        {
            AddCategory("Family");
            var media = AddMedia(null, _tree.Image("a.png"), _tree.WriteFile("s.txt"));
            media[1].Categories.Add("Family");
            IDataService ds = Dm;

            Assert.Equal(new[] { media[1].ID }, Dm.Media.FindAll(ds.FilterMedia_ByCategory("Family")).Select(m => m.ID));
            // An empty category name selects the media that carry no category.
            Assert.Equal(new[] { media[0].ID }, Dm.Media.FindAll(ds.FilterMedia_ByCategory("")).Select(m => m.ID));
            // Filtering by type separates the image from the text file.
            Assert.Equal(new[] { media[0].ID }, Dm.Media.FindAll(ds.FilterMedia_ByType(GlobalStrings.Photos)).Select(m => m.ID));
            Assert.Equal(new[] { media[1].ID }, Dm.Media.FindAll(ds.FilterMedia_ByType(GlobalStrings.Stories)).Select(m => m.ID));
        }
    }
}
