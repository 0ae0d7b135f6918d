/*
 * Runs the source, citation, repository, note, task, web link and publication operations on a
 * tree, most of them wrapped in the command objects the command creators return, and checks both
 * the data and what Undo and Redo restore. Each using block bounds one command: changes made
 * inside it undo together, and undos revert commands newest first. Some tests reopen the tree to
 * show values were stored, not just held in memory, and one opens a read-only copy to show how a
 * failed save behaves. The helpers at the end find a person's NAME fact and reach the citation
 * manager of any citation container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Notes;
using FTM.Data.Commands.Repository;
using FTM.Data.Commands.Sources;
using FTM.Data.Commands.Tasks;
using FTM.Data.Commands.WebLinks;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Objects;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>
    /// Master sources, citations and their links, repositories, notes, research tasks, web links and
    /// publications, run on a tree as the program runs them.
    /// </summary>
    [Collection("CommandManager")]
    public class SourceNoteTaskJobTests : TreeTestBase
    {
        // ---- create / edit a master source ----

        [Fact]
        public void MasterSourceIsCreatedAndEditedUnderItsCommandsAndUndone()
        {
            IMasterSource ms;
            // The command is opened before the source exists so the creation falls inside it.
            // UpdateCommand then supplies the id and title, which are only known after Create.
            using (var cmd = SourceCommandCreator.Create<CommandCreateSource>())
            {
                ms = Dm.MasterSources.Create(new MasterSourceData { Title = "Parish register", Author = "Rev. Smith" });
                cmd.UpdateCommand((int)ms.ID, ms.Title);
            }
            using (var cmd = SourceCommandCreator.Create<CommandEditSource>())
            {
                // The change goes through the source object itself, and the open edit command
                // records it.
                ms.Title = "Parish register 1800";
                cmd.UpdateCommand((int)ms.ID, ms.Title);
            }
            Assert.Equal("Parish register 1800", Dm.MasterSources.GetAll().Single().Title);
            Assert.Equal("Rev. Smith", Dm.MasterSources.Get(ms.ID).Author);

            // The first undo reverts the title edit. The second removes the source. Redo recreates
            // it with its title from before the edit.
            Commands.Undo();
            Assert.Equal("Parish register", ms.Title);
            Commands.Undo();
            Assert.Equal(0, Dm.MasterSources.Count);
            Commands.Redo();
            Assert.Equal("Parish register", Dm.MasterSources.GetAll().Single().Title);
        }

        // ---- delete / replace a master source ----

        [Fact]
        public void DeletingAMasterSourceTakesItsCitationsAndLinksAndUndoBringsThemBack()
        {
            var ms = Dm.MasterSources.Create(new MasterSourceData { Title = "Census 1851" });
            var cit = Citations(ms).Create(new CitationData { Location = "p. 4" });
            var fact = NameFact(_tree.Person("Ann /Lee/"));
            // Attaching links the citation to the fact. That link is what deleting the source must
            // take away.
            Citations(fact).Attach(cit);

            // Deleting the master source also deletes its citations and their links to facts, all
            // within one command.
            using (SourceCommandCreator.Create<CommandDeleteSource>((int)ms.ID, ms.Title))
                Dm.MasterSources.Delete(ms);
            Assert.Equal(0, Dm.MasterSources.Count);
            Assert.Equal(0, Dm.Citations.Count);
            Assert.Empty(Citations(fact).GetAll());

            // One undo brings back the source, the citation and its link to the fact together.
            Commands.Undo();
            var back = Dm.MasterSources.GetAll().Single();
            Assert.Equal("p. 4", Citations(back).GetAll().Single().Location);
            Assert.Equal("p. 4", Citations(fact).GetAll().Single().Location);

            // Replace: the citations move to the other source, the old one goes, one undo step.
            var other = Dm.MasterSources.Create(new MasterSourceData { Title = "Census 1851 (copy)" });
            // Moving the citations and deleting the old source share one command, so a single undo
            // reverts both.
            using (SourceCommandCreator.Create<CommandReplaceSource>((int)back.ID, back.Title))
            {
                foreach (var c in Citations(back).GetAll()) c.Master = other;
                Dm.MasterSources.Delete(back);
            }
            Assert.Equal("Census 1851 (copy)", Citations(fact).GetAll().Single().Master.Title);
            Commands.Undo();
            // Both sources are back, and the citation points to the original one again.
            Assert.Equal(2, Dm.MasterSources.Count);
            Assert.Equal("Census 1851", Citations(fact).GetAll().Single().Master.Title);
        }

        // ---- create / edit / delete a citation ----

        [Fact]
        public void CitationIsCreatedEditedAndDeletedUnderItsCommandsAndUndone()
        {
            var ms = Dm.MasterSources.Create(new MasterSourceData { Title = "Census 1851" });
            ICitation cit;
            // The citation is created through the master source's own manager, so it belongs to
            // that source.
            using (var cmd = SourceCommandCreator.Create<CommandCreateCitation>())
            {
                cit = Citations(ms).Create(new CitationData { Location = "p. 4", CitationText = "Ann, 3" });
                cmd.UpdateCommand((int)cit.ID, cit.ToString());
            }
            using (var cmd = SourceCommandCreator.Create<CommandEditCitation>())
            {
                cit.Location = "p. 5";
                cmd.UpdateCommand((int)cit.ID, cit.ToString());
            }
            Assert.Equal("Census 1851", Dm.Citations.Get(cit.ID).Master.Title);
            using (SourceCommandCreator.Create<CommandDeleteCitation>((int)cit.ID, cit.ToString()))
                Dm.Citations.Delete(cit);
            Assert.Equal(0, Citations(ms).Count);

            // Three undos, newest first: the delete, then the Location edit from p. 5 back to p.
            // 4, then the creation.
            Commands.Undo();
            Assert.Equal("p. 5", Citations(ms).GetAll().Single().Location);
            Commands.Undo();
            Assert.Equal("p. 4", Dm.Citations.GetAll().Single().Location);
            Commands.Undo();
            Assert.Equal(0, Dm.Citations.Count);

            // Made on a fact, a citation is linked to it; deleting it there deletes it from the tree.
            var fact = NameFact(_tree.Person("Ann /Lee/"));
            // Made under the fact, the citation still names its master source by id and shows up
            // in that source's list.
            var onFact = Citations(fact).Create(new CitationData { MasterSourceID = (int)ms.ID, Location = "p. 6" });
            Assert.Equal("p. 6", Citations(ms).GetAll().Single().Location);
            // Deleting through the fact's manager removes the citation from the tree, not only its
            // link to the fact.
            using (SourceCommandCreator.Create<CommandDeleteCitation>((int)onFact.ID, onFact.ToString()))
                Citations(fact).Delete(onFact);
            Assert.Equal(0, Dm.Citations.Count);
            Commands.Undo();
            Assert.Equal("p. 6", Citations(fact).GetAll().Single().Location);
            Assert.Equal(3, ((IDataService)Dm).CalculateEvidenceScore(true, null, true, true));
        }

        // ---- attach, detach, copy citations ----

        [Fact]
        public void CitationIsAttachedDetachedAndCopiedWithItsNotes()
        {
            var ann = _tree.Person("Ann /Lee/");
            var fact = NameFact(ann);
            var ms = Dm.MasterSources.Create(new MasterSourceData { Title = "Census 1851" });
            var cit = Citations(ms).Create(new CitationData { Location = "p. 4" });
            Notes(cit).Create(new NoteData { Text = "faded ink" });

            // The command takes both the person and the fact being linked.
            using (SourceCommandCreator.Create<CommandAttachCitation>((IFactContainer)ann, fact))
                Citations(fact).Attach(cit);
            Assert.Equal(cit.ID, Citations(fact).GetAll().Single().ID);
            // A person's citations also include those on its facts, so the fact's citation appears
            // under Ann too.
            Assert.Equal(cit.ID, Citations(ann).GetAll().Single().ID);
            Commands.Undo();
            Assert.Empty(Citations(fact).GetAll());
            Commands.Redo();
            // Detaching removes only the link, so the citation itself stays in the tree.
            using (SourceCommandCreator.Create<CommandDetachCitation>((IFactContainer)ann, fact))
                Citations(fact).Detach(cit);
            Assert.Empty(Citations(fact).GetAll());
            Assert.Equal(1, Dm.Citations.Count);

            ICitation copy;
            using (SourceCommandCreator.Create<CommandCopyCitation>((int)ann.ID, ann.ToString()))
                copy = BusinessRules.CopyCitation((ICitationContainer)fact, cit);
            Assert.NotEqual(cit.ID, copy.ID);
            Assert.Equal("p. 4", Citations(fact).GetAll().Single().Location);
            Assert.Equal("faded ink", Notes(copy).GetAll().Single().Text);
            // Undoing the copy removes the copied citation and its note, which leaves one of each.
            Commands.Undo();
            Assert.Equal(1, Dm.Citations.Count);
            Assert.Equal(1, Dm.Notes.Count);
        }

        [Fact]
        public void SeveralCitationsAreAttachedAndCopiedUnderTheirOwnCommandsAndUndone()
        {
            var ann = _tree.Person("Ann /Lee/");
            var fact = NameFact(ann);
            var ms = Dm.MasterSources.Create(new MasterSourceData { Title = "Census 1851" });
            var first = Citations(ms).Create(new CitationData { Location = "p. 4" });
            var second = Citations(ms).Create(new CitationData { Location = "p. 5" });

            using (var command = (CommandBoundary)SourceCommandCreator.Create<CommandAttachMultipleCitations>((IFactContainer)ann, fact))
            {
                // The description names the fact type, here "Name", and the title names the
                // person.
                Assert.Equal(("Ann Lee", "Citations linked to Name"), (Render(command.Title), Render(command.Description)));
                Citations(fact).Attach(first);
                Citations(fact).Attach(second);
            }
            Assert.Equal(2, Citations(fact).GetAll().Count());
            using (var command = (CommandBoundary)SourceCommandCreator.Create<CommandCopyMultipleCitations>((int)ann.ID, "Ann Lee"))
            {
                Assert.Equal(("Ann Lee", "Citations copied"), (Render(command.Title), Render(command.Description)));
                BusinessRules.CopyCitation((ICitationContainer)fact, first);
                BusinessRules.CopyCitation((ICitationContainer)fact, second);
            }
            // Two originals plus two copies make 4 citations.
            Assert.Equal(4, Dm.Citations.Count);
            // The first undo removes the two copies. The second removes both links.
            Commands.Undo();
            Assert.Equal(2, Dm.Citations.Count);
            Commands.Undo();
            Assert.Empty(Citations(fact).GetAll());
            // Only the command type is checked here.
            using (var command = (CommandBoundary)SourceCommandCreator.Create<CommandLinkMultipleCitations>(2))
                Assert.IsType<CommandLinkMultipleCitations>(command);
        }

        // ---- citation and source queries ----

        [Fact]
        public async Task CitationQueriesFindLinkedUnlinkedAndFilteredCitations()
        {
            var ds = (IDataService)Dm;
            var repo = Dm.Repositories.Create(new RepositoryData { Name = "Archive" });
            var census = Dm.MasterSources.Create(new MasterSourceData { Title = "Census 1851", RepositoryID = (int)repo.ID });
            var bible = Dm.MasterSources.Create(new MasterSourceData { Title = "Bible" });
            var cited = Citations(census).Create(new CitationData { Location = "p. 4" });
            var loose = Citations(bible).Create(new CitationData { Location = "p. 9" });
            var ann = _tree.Person("Ann /Lee/");
            Citations(NameFact(ann)).Attach(cited);

            // Only the citation with no link to any fact counts as unlinked.
            Assert.Equal(new[] { loose.ID }, Dm.Citations.GetUnlinkedCitations(default(SourceListFilterType)).Select(c => c.ID));
            Assert.Equal(2, Dm.Citations.GetAssociatedCitations().Count());
            // GetReferences returns what links to the citation, and its owner is the fact it was
            // attached to.
            Assert.Equal(NameFact(ann), ((IOwned)Dm.Citations.GetReferences(cited).Single()).Owner);
            // FindCitation matches on master source and location, so a different page finds
            // nothing.
            Assert.Equal(loose.ID, Dm.Citations.FindCitation(new SourceCitation { Master = bible, Location = "p. 9" }).ID);
            Assert.Null(Dm.Citations.FindCitation(new SourceCitation { Master = bible, Location = "p. 10" }));
            // The repository filter matches through the citation's master source, which is the one
            // linked to the archive.
            Assert.Equal(new[] { cited.ID }, Dm.Citations.FindAll(ds.FilterCitation_ByRepository(repo.ID)).Select(c => c.ID));
            Assert.Equal(new[] { cited.ID }, Dm.Citations.FindAll(ds.FilterCitation_ByPerson(ann.ID)).Select(c => c.ID));
            Assert.Equal(new[] { loose.ID }, Dm.Citations.FindAll(ds.FilterCitation_ByMasterSource(bible.ID)).Select(c => c.ID));
            Assert.Equal(new[] { census.ID }, Dm.MasterSources.FindAll(ds.FilterMasterSource_ByCitation(cited.ID)).Select(m => m.ID));
            Assert.Equal(new[] { census.ID }, Dm.MasterSources.FindAll(ds.FilterMasterSource_ByRepository(repo.ID)).Select(m => m.ID));
            Assert.Equal(new[] { repo.ID }, Dm.Repositories.FindAll(ds.FilterRepository_ByCitation(cited.ID)).Select(r => r.ID));
            Assert.Equal(new[] { ann.ID }, Dm.People.FindAll(ds.FilterPerson_ByCitation(cited.ID)).Select(p => p.ID));

            // A web link that a citation owns (as an imported tree holds it) names that citation.
            var webLink = NextDbLinks.NewLinkedRow(_tree.Db.DbWebLinkManagerImpl, (int)loose.ID, NextDbSourceMetaData.Table.LinkTableID);
            webLink.Save();
            Assert.Equal(new[] { loose.ID }, ((IFtmCitationManagerForMerge)Dm.Citations).GetCitationsByWebLinkId(webLink.ID).Select(c => c.ID));
            // The dictionary supplies each citation's sort text. "bible" comes before "Census", so
            // the order ignores case: an ordinal order would put "C" before "b".
            var sorted = await ((ISortedCitation)Dm.Citations).CreatePreparedCitationSortedList(
                new Dictionary<int, string> { { (int)cited.ID, "Census" }, { (int)loose.ID, "bible" } });
            Assert.Equal(new[] { (int)loose.ID, (int)cited.ID }, sorted.GetOrderedIDs());
        }

        [Fact]
        public void NoneAndAnyFiltersSplitSourcesByTheirLinks()
        {
            var ds = (IDataService)Dm;
            var repo = Dm.Repositories.Create(new RepositoryData { Name = "Archive" });
            Dm.Repositories.Create(new RepositoryData { Name = "Empty shelf" });
            var kept = Dm.MasterSources.Create(new MasterSourceData { Title = "Census", RepositoryID = (int)repo.ID });
            var bare = Dm.MasterSources.Create(new MasterSourceData { Title = "Diary" });
            var cited = Citations(kept).Create(new CitationData { Location = "p. 4" });
            var ann = _tree.Person("Ann /Lee/");
            _tree.Person("Bob /Lee/");
            Citations(NameFact(ann)).Attach(cited);
            var loose = Dm.Citations.Create(new CitationData { Location = "loose page" });

            // RepositoryID.None matches citations whose source has no repository. The loose
            // citation has no master source at all.
            Assert.Equal(new[] { loose.ID }, Dm.Citations.GetAll().Where(c => ds.FilterCitation_ByRepository(RepositoryID.None)(c)).Select(c => c.ID));
            // Any matches the citations that do reach a repository, here only the cited one.
            Assert.Equal(new[] { cited.ID }, Dm.Citations.GetAll().Where(c => ds.FilterCitation_ByRepository(RepositoryID.Any)(c)).Select(c => c.ID));
            Assert.Equal(new[] { loose.ID }, Dm.Citations.GetAll().Where(c => ds.FilterCitation_ByPerson(PersonID.None)(c)).Select(c => c.ID));
            // With SourceID.None, sources and repositories are matched when no citation reaches
            // them: the Diary source and the Empty shelf repository.
            Assert.Equal(new[] { bare.ID }, Dm.MasterSources.GetAll().Where(m => ds.FilterMasterSource_ByCitation(SourceID.None)(m)).Select(m => m.ID));
            Assert.Equal(new[] { kept.ID }, Dm.MasterSources.GetAll().Where(m => ds.FilterMasterSource_ByRepository(RepositoryID.Any)(m)).Select(m => m.ID));
            Assert.Equal(new[] { "Empty shelf" }, Dm.Repositories.GetAll().Where(r => ds.FilterRepository_ByCitation(SourceID.None)(r)).Select(r => r.Name));
            // Bob has no citation, so only Ann matches Any.
            Assert.Equal(new[] { ann.ID }, Dm.People.FindAll(ds.FilterPerson_ByCitation(SourceID.Any)).Select(p => p.ID));
        }

        // ---- repositories ----

        [Fact]
        public void RepositoryIsCreatedEditedAndDeletedAndDeletingUnlinksItsSources()
        {
            IRepository repo;
            using (var cmd = RepositoryCommandCreator.Create<CommandCreateRepository>())
            {
                // As with sources, the id and the name are given to the command after the
                // repository exists.
                repo = Dm.Repositories.Create(new RepositoryData { Name = "Archive" });
                cmd.UpdateCommand((int)repo.ID, repo.Name);
            }
            var ms = Dm.MasterSources.Create(new MasterSourceData { Title = "Census" });
            // This link is set outside any command, so no undo below reverts it.
            ms.Repository = repo;
            using (RepositoryCommandCreator.Create<CommandEditRepository>((int)repo.ID, repo.Name))
                repo.Name = "State Archive";
            Assert.Equal("State Archive", ms.Repository.Name);
            // Deleting the repository unlinks it from its source, and the source itself stays.
            using (RepositoryCommandCreator.Create<CommandDeleteRepository>((int)repo.ID, repo.Name))
                Dm.Repositories.Delete(repo);
            Assert.Null(ms.Repository);
            Assert.Equal(0, Dm.Repositories.Count);

            // Undoing the delete brings the repository back, still linked. Undoing the rename then
            // restores "Archive".
            Commands.Undo();
            Assert.Equal("State Archive", ms.Repository.Name);
            Commands.Undo();
            Assert.Equal("Archive", ms.Repository.Name);

            var other = Dm.Repositories.Create(new RepositoryData { Name = "Library" });
            // The command is given the old and the new repository names. Relinking and deleting
            // inside it undo as one step.
            using (RepositoryCommandCreator.Create<CommandReplaceRepository>((int)ms.Repository.ID, "Archive", "Library"))
            {
                var old = ms.Repository;
                ms.Repository = other;
                Dm.Repositories.Delete(old);
            }
            Assert.Equal(new[] { "Library" }, Dm.Repositories.GetAll().Select(r => r.Name));
            Commands.Undo();
            Assert.Equal("Archive", ms.Repository.Name);
        }

        // ---- notes ----

        [Fact]
        public void PersonNoteIsCreatedEditedMadePrivateAndDeletedWithUndo()
        {
            var ann = _tree.Person("Ann /Lee/");
            var owner = new NoteOwnerOf { NoteOwner = NoteOwner.Person, Person = ann };
            var notes = Notes(ann);
            INote note;
            // Each note command is given the owner description and the data manager.
            using (NoteCommandCreator.Create<CommandCreateNote>(owner, Dm))
                note = notes.Create(new NoteData { Type = NoteType.Person, Text = "Born at sea" });
            using (NoteCommandCreator.Create<CommandEditNote>(owner, Dm))
                note.Text = "Born at sea, 1850";
            using (NoteCommandCreator.Create<CommandSetNotePrivacy>(owner, Dm, true))
                note.IsPrivate = true;
            Assert.True(Dm.Notes.Get(note.ID).IsPrivate);
            using (NoteCommandCreator.Create<CommandDeleteNote>(owner, Dm))
                notes.Delete(note);
            Assert.Equal(0, notes.Count);

            // Four undos, newest first: the delete, the privacy change, the text edit, and the
            // creation.
            Commands.Undo();
            Assert.Equal("Born at sea, 1850", notes.Find(NoteType.Person).Text);
            Commands.Undo();
            Assert.False(notes.Find(NoteType.Person).IsPrivate);
            Commands.Undo();
            Assert.Equal("Born at sea", notes.Find(NoteType.Person).Text);
            Commands.Undo();
            Assert.Equal(0, notes.Count);

            var fact = NameFact(ann);
            using (NoteCommandCreator.Create<CommandCreateNote>(new NoteOwnerOf { NoteOwner = NoteOwner.Fact, Fact = fact }, Dm))
                Notes(fact).Create(new NoteData { Text = "Also spelled Lea" });
            // A note made on a fact is owned by that fact.
            Assert.Equal(fact, ((IOwned)Dm.Notes.GetAll().Single()).Owner);
        }

        [Fact]
        public void NotesKeepOneOfEachTypePerOwnerAndAreMadeOnlyByTheirOwner()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/");
            var annResearch = Notes(ann).Create(new NoteData { Type = NoteType.Research, Text = "check census" });
            Notes(bob).Create(new NoteData { Type = NoteType.Research, Text = "ask aunt" });

            // Bob already has a Research note, so attaching Ann's Research note to him throws.
            Assert.Throws<InvalidOperationException>(() => Notes(bob).Attach(annResearch));
            // Detaching a note from its owner also throws, as does creating a note with no owner,
            // so every note keeps exactly one owner.
            Assert.Throws<InvalidOperationException>(() => Notes(ann).Detach(annResearch));
            Assert.Throws<InvalidOperationException>(() => Dm.Notes.Create(new NoteData { Text = "no owner" }));

            // Attaching Ann's new Person note to Bob moves it: Bob owns it, and Ann keeps only her
            // Research note.
            var moved = Notes(bob).Attach(Notes(ann).Create(new NoteData { Type = NoteType.Person, Text = "bio" }));
            Assert.Equal(bob, ((IOwned)moved).Owner);
            Assert.Equal(new[] { "check census" }, Notes(ann).GetAll().Select(n => n.Text));
            Assert.Equal(2, Notes(bob).Count);
        }

        // ---- research tasks ----

        [Fact]
        public void PersonTaskIsCreatedEditedAndDeletedWithUndoAndFoundByCategory()
        {
            var ann = _tree.Person("Ann /Lee/");
            var tasks = ((ITaskContainer)ann).Tasks;
            ITask task;
            // The command is given the owner kind before the task exists, and then the person
            // after it is created.
            using (var cmd = TaskCommandCreator.Create<CommandCreateTask>(CommandOwner.Person))
            {
                task = tasks.Create(new TaskData { Text = "Find baptism", Priority = 2 });
                cmd.Update(ann);
            }
            // Assert.Same shows the manager returns the same task object that was created, not a
            // new copy.
            Assert.Same(task, Dm.Tasks.Get(task.ID));
            Assert.Equal(ann, task.Owner);
            using (TaskCommandCreator.Create<CommandEditTask>(task))
                task.IsComplete = true;
            using (TaskCommandCreator.Create<CommandDeleteTask>(1, task))
                tasks.Delete(task);
            Assert.Equal(0, Dm.Tasks.Count);

            // Three undos, newest first: the delete, the completion edit, and the creation.
            Commands.Undo();
            Assert.True(tasks.GetAll().Single().IsComplete);
            Commands.Undo();
            Assert.False(Dm.Tasks.GetAll().Single().IsComplete);
            Commands.Undo();
            Assert.Equal(0, tasks.Count);

            var census = tasks.Create(new TaskData { Text = "Census 1851" });
            tasks.Create(new TaskData { Text = "Will" });
            // The category is added to the tree's task categories before the task is tagged with
            // it, and its id is looked up by name afterwards.
            Dm.GetCategories(CategoryType.Task).Add("Census");
            census.Categories.Add("Census");
            int tagId = Dm.GetCategoryId(CategoryType.Task, "Census").Value;
            Assert.Equal(new[] { census.ID }, ((IFtmTaskManagerForMerge)Dm.Tasks).GetTasksByTagId(tagId).Select(t => t.ID));

            // One list read once keeps writing every change to the store.
            Dm.GetCategories(CategoryType.Task).Add("Will");
            Dm.GetCategories(CategoryType.Task).Add("Land");
            // The list is read once, and each Add and Remove on it is kept. Reading the property
            // again gives the categories in alphabetical order.
            var categories = census.Categories;
            categories.Add("Will");
            categories.Remove("Census");
            categories.Add("Land");
            Assert.Equal(new[] { "Land", "Will" }, census.Categories);
        }

        [Fact]
        public void TaskDueDateKeepsTheDayOrNoneAndATreeTaskBelongsToTheTree()
        {
            // The time of day is dropped and only the date is kept. A task created on the manager
            // itself is owned by the data manager.
            var task = Dm.Tasks.Create(new TaskData { Text = "Visit archive", DueDate = new DateTime(2024, 5, 6, 13, 30, 0) });
            Assert.Equal(new DateTime(2024, 5, 6), task.DueDate);
            Assert.Same(Dm, task.Owner);
            task.DueDate = null;
            // Reopening shows that the cleared due date was stored.
            _tree.Reopen();

            task = Dm.Tasks.GetAll().Single();
            Assert.Null(task.DueDate);
            // Delete returns the task's data, with its text and its null due date.
            var data = Dm.Tasks.Delete(task);
            Assert.Equal("Visit archive", data.Text);
            Assert.Null(data.DueDate);
            Assert.Equal(0, Dm.Tasks.Count);
        }

        // ---- web links ----

        [Fact]
        public void PersonWebLinkIsCreatedEditedAndDeletedWithUndo()
        {
            var ann = _tree.Person("Ann /Lee/");
            var links = ((IWebLinkContainer)ann).WebLinks;
            IWebLink link;
            // Each web link command is given the person's id and display text.
            using (WebLinkCommandCreator.Create<CommandCreateWebLink>((int)ann.ID, ann.ToString()))
                link = links.Create(new WebLinkData { Name = "Grave", URL = "http://example.org/1" });
            using (WebLinkCommandCreator.Create<CommandEditWebLink>((int)ann.ID, ann.ToString()))
                link.URL = "http://example.org/2";
            Assert.Equal(ann, links.GetAll().Single().Owner);
            using (WebLinkCommandCreator.Create<CommandDeleteWebLink>((int)ann.ID, ann.ToString()))
                links.Delete(link);
            Assert.Equal(0, links.Count);

            // Three undos, newest first: the delete, the URL edit, and the creation.
            Commands.Undo();
            Assert.Equal("http://example.org/2", links.GetAll().Single().URL);
            Commands.Undo();
            Assert.Equal("http://example.org/1", links.GetAll().Single().URL);
            Commands.Undo();
            Assert.Equal(0, links.Count);
        }

        // ---- publications ----

        [Fact]
        public void PublicationIsStoredSummarisedAndDeleted()
        {
            var pub = Dm.Publications.Create(new PublicationData { Name = "Lee book", Type = "Book", Category = PublicationCategory.Book, Xml = "<book/>" });
            // Reopening makes the reads below come from the stored tree.
            _tree.Reopen();

            var pubs = Dm.Publications;
            var info = pubs.GetAllInfo().Single();
            // Size is 7 here, which is the character length of "<book/>".
            Assert.Equal(new object[] { "Lee book", PublicationCategory.Book, 7 }, new object[] { info.Name, info.Category, info.Size });
            Assert.Equal("Book", pubs.GetType(pub.ID));
            Assert.Equal("Lee book", pubs.GetInfo(pub.ID).Name);
            Assert.Equal("<book/>", pubs.Get(pub.ID).Xml);
            Assert.Equal("<book/>", pubs.Delete(pubs.GetAll().Single()).Xml);
            Assert.Equal(0, pubs.Count);
            // After deletion, GetInfo returns null for the old id and does not throw.
            Assert.Null(pubs.GetInfo(pub.ID));
        }

        // ---- rules the jobs rest on ----

        [Fact]
        public void EmptyDataMakesNoCitationOrRepositoryAndASourceOwnsTheCitationsMadeUnderIt()
        {
            var ms = Dm.MasterSources.Create(new MasterSourceData { Title = "Census" });
            // A master source can act as a repository factory. The repository it creates is linked
            // to it right away.
            var repo = ((IFactory<IRepository, RepositoryData>)ms).Create(new RepositoryData { Name = "Archive" });
            Assert.Equal(repo.ID, ms.Repository.ID);

            // Empty citation data makes no citation and returns null.
            Assert.Null(Dm.Citations.Create(new CitationData()));
            // A blank name and an empty address also count as empty, so no repository is made.
            Assert.Null(Dm.Repositories.Create(new RepositoryData { Name = " ", Address = "" }));
            // Empty data through the source's factory returns null and leaves the source's
            // existing repository linked.
            Assert.Null(((IFactory<IRepository, RepositoryData>)ms).Create(new RepositoryData()));
            Assert.Equal(repo.ID, ms.Repository.ID);
            Assert.Equal(0, Dm.Citations.Count);
            Assert.Equal(1, Dm.Repositories.Count);

            var other = Dm.MasterSources.Create(new MasterSourceData { Title = "Bible" });
            // Made under ms, the citation belongs to ms even though its data names the other
            // source.
            var cit = Citations(ms).Create(new CitationData { MasterSourceID = (int)other.ID, Location = "p. 1" });
            Assert.Equal(ms.ID, cit.Master.ID);
            Assert.Equal(0, Citations(other).Count);
        }

        [Fact]
        public void MasterSourceEditSessionSavesOnEndAndCancelRestoresTheValues()
        {
            var ms = Dm.MasterSources.Create(new MasterSourceData { Title = "Census", Author = "Registrar" });
            var edit = (IEditableObject)ms;
            edit.BeginEdit();
            ms.Title = "Census 1851";
            ms.Author = "Crown";
            // Cancel puts back the values from BeginEdit, both the title and the author.
            edit.CancelEdit();
            Assert.Equal(new[] { "Census", "Registrar" }, new[] { ms.Title, ms.Author });

            edit.BeginEdit();
            ms.Title = "Census 1861";
            ((ITemplatized)ms).Data = new object[] { "Kent", "RG9" };
            edit.EndEdit();
            // Reopening shows EndEdit wrote both the title and the template data to the store.
            _tree.Reopen();
            var again = Dm.MasterSources.GetAll().Single();
            Assert.Equal("Census 1861", again.Title);
            Assert.Equal(new object[] { "Kent", "RG9" }, ((ITemplatized)again).Data);

            // A save that fails (the tree is open read-only) leaves the edit open, and cancel still restores the values.
            using (var db = new FtmDatabaseNext(_tree.Path, readOnly: true))
            using (var data = new DataManager(db, isReadOnly: true))
            {
                var readOnly = (IEditableObject)data.MasterSources.GetAll().Single();
                readOnly.BeginEdit();
                Assert.Throws<InvalidOperationException>(() => readOnly.EndEdit());
                readOnly.CancelEdit();
                Assert.Equal("Census 1861", ((IMasterSource)readOnly).Title);
            }
        }

        [Fact]
        public async Task SourceAndRepositoryListsAreSortedAndFollowChanges()
        {
            var b = Dm.MasterSources.Create(new MasterSourceData { Title = "b census" });
            // The sorted list is taken before source a exists and updates itself as sources are
            // added, renamed and deleted.
            var list = await ((IFtmMasterSourceManager)Dm.MasterSources).GetSortedByTitle();
            var a = Dm.MasterSources.Create(new MasterSourceData { Title = "A bible" });
            // The order ignores case, so "A bible" comes before "b census".
            Assert.Equal(new[] { "A bible", "b census" }, Dm.MasterSources.GetAll().Select(m => m.Title));
            Assert.Equal(new[] { (int)a.ID, (int)b.ID }, list.GetOrderedIDs());
            // The title now begins with "0", which sorts before letters, so b moves to the front
            // of the list.
            b.Title = "0 early census";
            Assert.Equal(new[] { (int)b.ID, (int)a.ID }, list.GetOrderedIDs());
            Dm.MasterSources.Delete(a);
            Assert.Equal("0 early census", list[0].Title);
            Assert.Equal(1, list.Count);

            var names = await ((IFtmRepositoryManager)Dm.Repositories).GetSortedByName();
            var z = Dm.Repositories.Create(new RepositoryData { Name = "z" });
            var y = Dm.Repositories.Create(new RepositoryData { Name = "Y" });
            // The list ignores case, so "Y" comes before "z".
            Assert.Equal(new[] { (int)y.ID, (int)z.ID }, names.GetOrderedIDs());
            Assert.Equal(new[] { "Y", "z" }, Dm.Repositories.GetAll().Select(r => r.Name));
        }

        [Fact]
        public void CitationsLinksNotesTasksAndWebLinksSurviveReopening()
        {
            var ann = _tree.Person("Ann /Lee/");
            var ms = Dm.MasterSources.Create(new MasterSourceData { Title = "Census" });
            // The citation is made on Ann's name fact and names its master source by id.
            var cit = Citations(NameFact(ann)).Create(new CitationData { MasterSourceID = (int)ms.ID, Location = "p. 4", Url = "http://example.org/c" });
            Notes(cit).Create(new NoteData { Text = "faded ink" });
            ((ITaskContainer)ann).Tasks.Create(new TaskData { Text = "Find baptism", Priority = 2 });
            ((IWebLinkContainer)ann).WebLinks.Create(new WebLinkData { Name = "Grave", URL = "http://example.org/g" });
            _tree.Reopen();

            // Ann is read again from the reopened tree, and all lookups below go through that
            // person.
            ann = Dm.People.Get(ann.ID);
            var again = Citations(NameFact(ann)).GetAll().Single();
            Assert.Equal(new[] { "Census", "p. 4", "http://example.org/c" }, new[] { again.Master.Title, again.Location, again.Url });
            Assert.Equal("faded ink", Notes(again).GetAll().Single().Text);
            // The note's owner, read back after reopening, is the citation it was made on.
            Assert.Equal(again.ID, ((ICitation)((IOwned)Dm.Notes.GetAll().Single()).Owner).ID);
            Assert.Equal(2, ((ITaskContainer)ann).Tasks.GetAll().Single().Priority);
            Assert.Equal("http://example.org/g", ((IWebLinkContainer)ann).WebLinks.GetAll().Single().URL);
        }

        /// <summary>
        /// First throws if the person has no fact of type NAME.
        /// </summary>
        private static IFact NameFact(IPerson person) => ((IFactContainer)person).Facts.GetAll().First(f => f.Type.Name == "NAME");

        /// <summary>
        /// The cast throws InvalidCastException for an object that is not a citation container.
        /// </summary>
        private static CitationManager Citations(object container) => ((ICitationContainer)container).Citations;

        /// <summary>The note's holder as the note dialogs name it to the note commands.</summary>
        private sealed class NoteOwnerOf : INoteItemOwner
        {
            /// <summary>
            /// Each test sets NoteOwner and only the one member that matches it. The others stay
            /// null.
            /// </summary>
            public NoteOwner NoteOwner { get; set; }
            public IPerson Person { get; set; }
            public IRelationship Relationship { get; set; }
            public IFact Fact { get; set; }
            public IMedia Media { get; set; }
            public ICitation Source { get; set; }
            public IPlace Place { get; set; }
        }
    }
}
