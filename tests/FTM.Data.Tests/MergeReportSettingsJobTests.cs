/*
 * Tests merge commands, the merge and report lookups on the person, relationship and place
 * managers, e-mail and kinship helpers, per-person external ids and stored tree settings, each on
 * a fresh tree from TreeTestBase. Each test builds people and facts through _tree and Dm. It runs
 * changes inside a using block around a command so that they form one undo step, then reads the
 * outcome through Commands, the managers or a reopened tree. The class is in the CommandManager
 * xUnit collection, so none of its tests run in parallel with other tests in that collection. This
 * matters because ProjectSettingsProvider.DataProvider is static and set by one test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Merge;
using FTM.Data.Commands.Person;
using FTM.Data.Kinship;
using FTM.Data.NextDB;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>
    /// Merges, report and e-mail lists, external ids and the tree's
    /// settings, run as the program runs them on a new tree.
    /// </summary>
    [Collection("CommandManager")]
    public class MergeReportSettingsJobTests : TreeTestBase
    {
        /// <summary>
        /// Joins the name of the top undo step, read as a MacroCommand, with the last description
        /// using " / ". For example, the person merge below yields "Ann Lee / Ann Lee (2) merged
        /// into Ann Lee": the first part is the step name and the second is the description.
        /// </summary>
        private static string LastTitleAndDescription() => Render(((MacroCommand)Commands.UndoCommand).Name) + " / " + LastDescription();

        // ---- person merge

        [Fact]
        public void PersonMergeMovesTheDuplicatesFactsAndNoteUnderOneEntryAndUndoSplitsThemAgain()
        {
            var ann = _tree.Person("Ann /Lee/");
            // Both people get the same name, and dup is the one merged away, so every lookup below
            // must move from dup to ann and back.
            var dup = _tree.Person("Ann /Lee/");
            var birth = _tree.Fact(dup, FactTypeID.Birth, "1900", "Leeds, England");
            var note = Notes(dup).Create(new NoteData { Text = "from the census" });
            ((IFindmypastPerson)dup).Id = "FMP-1";
            Dm.AddBookmark(dup.ID);
            var people = (IFtmPersonManagerForMerge)Dm.People;
            var external = _tree.Db.DbPersonExternalManagerImpl.GetAll().Single();
            // The bookmark added just above is stored as the system tag found here, so
            // GetPersonsByTagId with its ID leads back to dup.
            int bookmark = _tree.Db.DbTagManager.GetTag("SYS_BOOKMARK", NextDbUtil.Person).ID;
            // These lookups are checked before the merge, so the later asserts show that the merge
            // changed them rather than that they always pointed at ann.
            Assert.Equal(new[] { dup }, people.GetPersonsByFactId((int)birth.ID));
            Assert.Equal(new[] { dup }, people.GetPersonByNoteId((int)note.ID));
            Assert.Equal(new[] { dup }, people.GetPersonsByTagId(bookmark));
            Assert.Equal(dup, people.GetPersonByPersonExternalId(external.ID));

            // Everything inside the block becomes one undo step. UpdateCommand gives the surviving
            // person's id, its name and the merged-away name, which together make the description
            // asserted below.
            using (var cmd = MergeCommandCreator.Create<CommandMergePerson>())
            {
                BusinessRules.Facts.MoveFact(birth, dup, ann);
                Notes(ann).Attach(note);
                // Deleting dup also drops its external-id row, which is why the lookup by
                // external.ID gives null after the merge.
                Dm.People.Delete(dup);
                cmd.UpdateCommand((int)ann.ID, "Ann Lee", "Ann Lee (2)");
            }

            Assert.Equal("Ann Lee / Ann Lee (2) merged into Ann Lee", LastTitleAndDescription());
            Assert.Equal(1, Dm.People.Count);
            Assert.Equal(new[] { ann }, people.GetPersonsByFactId((int)birth.ID));
            Assert.Equal(new[] { ann }, people.GetPersonByNoteId((int)note.ID));
            Assert.Equal("Birth: 1900, Leeds, England", ann.Facts.GetPreferred(FactTypeID.Birth).ToString());
            Assert.Null(people.GetPersonByPersonExternalId(external.ID));

            // A single undo reverses the fact move, the note attach and the delete together: dup
            // comes back with its birth, note, external id and bookmark.
            Commands.Undo();
            // The restored person is fetched by id and checked through that result.
            var back = Dm.People.Get(dup.ID);
            Assert.Equal(2, Dm.People.Count);
            Assert.Null(ann.Facts.GetPreferred(FactTypeID.Birth));
            Assert.Equal("Birth: 1900, Leeds, England", back.Facts.GetPreferred(FactTypeID.Birth).ToString());
            Assert.Equal(new[] { "from the census" }, Notes(back).GetAll().Select(n => n.Text));
            Assert.Equal("FMP-1", ((IFindmypastPerson)back).Id);
            Assert.True(Dm.DoesPersonHaveABookmark((int)back.ID));
        }

        [Fact]
        public void MergeLookupsFindThePartnersOfARelationshipRowAndACancelledMergeLeavesNoStep()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            var union = _tree.Marry(ann, bob);
            var marriage = _tree.Fact(union, FactTypeID.Marriage, "1925");
            var note = Notes(union).Create(new NoteData { Text = "banns read" });
            var link = ((IWebLinkContainer)bob).WebLinks.Create(new WebLinkData { Name = "Grave", URL = "http://example.org/g" });
            var people = (IFtmPersonManagerForMerge)Dm.People;

            // The marriage fact belongs to the union, so the person lookup returns both partners,
            // Bob (the primary) first.
            Assert.Equal(new[] { bob, ann }, people.GetPersonsByFactId((int)marriage.ID));
            Assert.Equal(new[] { bob, ann }, people.GetPersonByNoteId((int)note.ID));
            // The same note id also resolves to its relationship row through the relationship
            // manager's merge lookup.
            Assert.Equal(new[] { union }, ((IFtmRelationshipManagerForMerge)Dm.Relationships).GetRelationshipByNoteId((int)note.ID));
            Assert.Equal(new[] { bob }, people.GetPersonsByWebLinkId((int)link.ID));
            // An id that matches no fact gives an empty result rather than an exception.
            Assert.Empty(people.GetPersonsByFactId(-1));

            // Keeps the top undo step so the test can show that a cancelled merge pushes nothing.
            var top = Commands.UndoCommand;
            using (var cmd = MergeCommandCreator.Create<CommandMergePerson>())
            {
                Dm.People.Delete(bob);
                // IsUpdated stays false because UpdateCommand was never called in this block.
                Assert.False(cmd.IsUpdated);
                // Cancelling rolls back the delete inside the block: the undo top is unchanged,
                // Bob is still the union's primary and the marriage fact is intact.
                cmd.CancelCommand();
            }
            Assert.Same(top, Commands.UndoCommand);
            Assert.Equal(bob, union.Primary);
            Assert.Equal("Marriage: 1925", ((IFactContainer)union).Facts.GetAll().Single().ToString());

            // A web merge gets a fixed description no matter which names UpdateCommand receives,
            // as the assert after the block shows.
            using (var cmd = MergeCommandCreator.Create<CommandWebMerge>())
            {
                _tree.Fact(ann, FactTypeID.Birth, "1901");
                cmd.UpdateCommand((int)ann.ID, "Ann Lee", "Ann Lee");
            }
            Assert.Equal("Ann Lee / Merged with online tree record", LastTitleAndDescription());
            Commands.Undo();
            Assert.Null(ann.Facts.GetPreferred(FactTypeID.Birth));
        }

        // ---- duplicate fact merge

        [Fact]
        public void DuplicateFactMergeIsTitledByItsOwnerAndBatchMergeWritesNoHistoryForItsChanges()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            var first = _tree.Fact(ann, FactTypeID.Birth, "1900");
            var second = _tree.Fact(ann, FactTypeID.Birth, "1900");
            // The count 2 and the kept fact go into the description "2 duplicate Birth facts
            // merged". The owner is taken from the fact's container, so a person fact gives
            // CommandOwner.Person with Ann's id.
            using (var cmd = (CommandBoundary)MergeCommandCreator.Create<CommandMergeDuplicateFacts>(2, first))
            {
                ann.Facts.Delete(second);
                Assert.Equal((CommandOwner.Person, (int?)(int)ann.ID), (cmd.Owner, cmd.OwnerId));
            }
            Assert.Equal("Ann Lee / 2 duplicate Birth facts merged", LastTitleAndDescription());
            Assert.Single(ann.Facts.FindAll(FactTypeID.Birth));
            Commands.Undo();
            Assert.Equal(2, ann.Facts.FindAll(FactTypeID.Birth).Count());

            var union = _tree.Marry(ann, bob);
            var marriage = _tree.Fact(union, FactTypeID.Marriage, "1925");
            // A fact on a union gives the owner ChildRelationship with the union's id instead.
            // Nothing changes inside this block.
            using (var cmd = (CommandBoundary)MergeCommandCreator.Create<CommandMergeDuplicateFacts>(3, marriage))
                Assert.Equal((CommandOwner.ChildRelationship, (int?)(int)union.ID), (cmd.Owner, cmd.OwnerId));

            // Baseline count of history rows, used to show that the batch merge writes none and a
            // plain boundary writes one.
            int history = Dm.GetAllHistory().Count();
            // The batch merge is titled "Merge people" and described "Merged " plus the name
            // given. The delete of the second birth inside it leaves the history count unchanged.
            using (MergeCommandCreator.Create<CommandMerge>("Ann Lee"))
                ann.Facts.Delete(second);
            Assert.Equal("Merge people / Merged Ann Lee", LastTitleAndDescription());
            Assert.Equal(history, Dm.GetAllHistory().Count());
            // The same kind of change under a plain CommandBoundary adds exactly one history row,
            // as the next assert pins.
            using (new CommandBoundary("delete"))
                ann.Facts.Delete(first);
            Assert.Equal(history + 1, Dm.GetAllHistory().Count());

            // Two undos reverse the plain delete and then the batch merge, bringing back both
            // births.
            Commands.Undo();
            Commands.Undo();
            Assert.Equal(2, ann.Facts.FindAll(FactTypeID.Birth).Count());
        }

        // ---- report and e-mail lists

        [Fact]
        public void EmailListsTakeOnlyValidAddressesAndTheAdultLivingRules()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Fox/", Sex.Male);
            var cal = _tree.Person("Cal /Lee/", Sex.Male);
            _tree.Fact(ann, FactTypeID.Birth, "1950");
            // Cal is born five years before the current year, so he is living but not an adult; he
            // also has no e-mail, which keeps him out of every adult-or-e-mail list below.
            _tree.Fact(cal, FactTypeID.Birth, (DateTime.Now.Year - 5).ToString());
            // This text fails Utils.IsValidMail, so it is filtered out and Ann keeps only her one
            // valid address.
            _tree.Fact(ann, FactTypeID.Email, null, text: "not an address");
            _tree.Fact(ann, FactTypeID.Email, null, text: "ann@work.example");
            _tree.Fact(bob, FactTypeID.Email, null, text: "bob@example.org");
            // Bob's death fact makes him not living, yet his valid e-mail still puts him in
            // GetAdultLivingOrHasEmail.
            _tree.Fact(bob, FactTypeID.Death, "2000");
            var people = (FtmPersonManager)Dm.People;

            // The result is keyed by person id, and a person with no address passing the
            // validator, like Cal, has no key at all.
            var emails = people.GetPersonsEmailFacts(Utils.IsValidMail);
            Assert.Equal(new[] { "ann@work.example" }, emails[(int)ann.ID]);
            Assert.Equal(new[] { "bob@example.org" }, emails[(int)bob.ID]);
            Assert.False(emails.ContainsKey((int)cal.ID));
            Assert.Equal("ann@work.example", ((FtmPerson)ann).GetPrefferedEmail());
            Assert.Null(((FtmPerson)cal).GetPrefferedEmail());

            // Ann qualifies as a living adult born 1950 and Bob through his e-mail. The
            // living-adult-only list that follows keeps just Ann.
            Assert.Equal(new[] { ann.ID, bob.ID }, people.GetAdultLivingOrHasEmail().Select(id => (PersonID)id));
            Assert.Equal(new[] { (long)(int)ann.ID }, people.GetIsLivingAdultPersonIds());
            // Returns both lists in one call as a tuple. Its two fields equal the results of the
            // two separate calls above.
            var both = people.GetAdultLivingOrHasEmailAndIsLiving();
            Assert.Equal(new[] { (int)ann.ID, (int)bob.ID }, both.adultLivingOrHasEmail);
            Assert.Equal(new[] { (int)ann.ID }, both.isLivingAdultPersonId);
            // Of the ids given, only Bob passes; Cal is dropped because he is a living child
            // without e-mail.
            Assert.Equal(new[] { bob.ID }, people.FilterChangedAdultLivingOrHasEmail(new[] { (int)cal.ID, (int)bob.ID }));
            // GetLiving excludes only Bob, the one person with a death fact, and keeps the child
            // Cal.
            Assert.Equal(new[] { ann, cal }, people.GetLiving());
        }

        [Fact]
        public void KinshipIsReducedToTheWordAnEmailGreetingUses()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            var cal = _tree.Person("Cal /Lee/", Sex.Male);
            var ray = _tree.Person("Ray /Lee/", Sex.Male);
            var union = _tree.Marry(ann, bob);
            Dm.Kinship.AttachChild(cal, union);
            // Ray is attached as Bob's father ("F"), which makes him Cal's grandfather through
            // Bob.
            BusinessRules.Relationships.AttachParent(new FamilyInfo { FocusPerson = bob }, "F", ray, Dm);

            // Computes Cal's kinship to the relative, turns it to text and reduces it; alone is
            // the reducer's out flag.
            string Reduce(IPerson relative, out bool alone) =>
                KinshipRoleReducerForEmails.ReduceKinshipString(Dm.Kinship.CalculateKinship(cal.ID, relative.ID).ToString(), out alone);

            // Cal's mother reduces to "Mom" with the flag true, while his grandfather gives
            // "Grandpa" with the flag false.
            Assert.Equal(("Mom", true), (Reduce(ann, out bool alone), alone));
            Assert.Equal(("Grandpa", false), (Reduce(ray, out alone), alone));
            // A spouse phrase reduces to the empty string, and "Second cousin" reduces to the
            // plain word "cousin".
            Assert.Equal("", KinshipRoleReducerForEmails.ReduceKinshipString("Husband of Ann", out alone));
            Assert.Equal("cousin", KinshipRoleReducerForEmails.ReduceKinshipString("Second cousin", out alone));
        }

        [Fact]
        public void ReportListsGiveThePeopleRelationshipsAndPlacesOfTheChosenPersons()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Fox/", Sex.Male);
            // Cal has no surname, so he appears in the list-of-individuals report but not in the
            // surname report.
            var cal = _tree.Person("Cal", Sex.Male);
            var union = _tree.Marry(ann, bob);
            var usa = Dm.Places.Create(new PlaceName("USA"));
            // Springfield gets Code 5 and Oak Hill -5. In the rows below, both report geo id 5 and
            // Springfield's names, with global True only on Springfield's own row.
            var springfield = Dm.Places.Create(new PlaceName("Springfield, Illinois, USA") { Code = 5 });
            var grave = Dm.Places.Create(new PlaceName("Oak Hill, Springfield, Illinois, USA") { Code = -5 });
            _tree.Fact(ann, FactTypeID.Birth, "1900", "Springfield, Illinois, USA");
            _tree.Fact(ann, FactTypeID.Death, "1980", "Oak Hill, Springfield, Illinois, USA");
            _tree.Fact(union, FactTypeID.Marriage, "1925", "Illinois, USA");
            _tree.Fact(bob, FactTypeID.Birth, "1898", "USA");
            // Illinois was never created directly; it exists because the marriage fact named it,
            // so it is looked up to get its ID.
            var illinois = Dm.Places.Find(new PlaceName("Illinois, USA"));

            var reports = (IFtmPersonManagerForReports)Dm.People;
            Assert.Equal(new[] { bob, ann }, reports.GetAllPersonsForSurmaneReport());
            Assert.Equal(new[] { cal, bob, ann }, reports.GetAllPersonsForListOfIndividualsReport());
            // Ann maps to her one union, and the assert reads only her entry.
            var byPerson = ((IFtmRelationshipManagerForReports)Dm.Relationships).GetRelationshipsByPersonID(new[] { (int)ann.ID, (int)cal.ID });
            Assert.Equal(new[] { (int)union.ID }, byPerson[(int)ann.ID]);

            // Only places used by Ann's facts appear: her birth, her death and her union's
            // marriage, but not Bob's birth in USA. Each row lists ancestor place ids nearest
            // first, for example Oak Hill, then Springfield, Illinois and USA. Illinois has no
            // code, so its geo id is 0 and its names are empty.
            var places = ((IFtmPlaceManagerForReports)Dm.Places).GetPlaceDataForPlaceUsageReport(new[] { (int)ann.ID })
                .Select(p => $"{p.normal_set}#{string.Join("+", p.father_place_ids)}#{p.geo_place_id}:{p.geo_normal_set}:{p.geo_name_set}:{p.global}");
            Assert.Equal(new[]
            {
                $"Springfield, Illinois, USA#{illinois.ID}+{usa.ID}#5:Springfield, Illinois, USA:Springfield:True",
                $"Oak Hill, Springfield, Illinois, USA#{springfield.ID}+{illinois.ID}+{usa.ID}#5:Springfield, Illinois, USA:Springfield:False",
                $"Illinois, USA#{usa.ID}#0:::False",
            }, places);
        }

        // ---- external ids

        [Fact]
        public void FindmypastIdIsKeptPerPersonAndFamilySearchIdIsReadFromItsFact()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            var fmp = (IFindmypastPerson)ann;
            Assert.Null(fmp.Id);

            // Only Ann's change sits inside a command boundary, so it alone is undoable; Bob's id
            // is set with no boundary.
            using (new CommandBoundary("link"))
                fmp.Id = "FMP-7";
            ((IFindmypastPerson)bob).Id = "FMP-8";
            Assert.Equal(("FMP-7", "FMP-8"), (fmp.Id, ((IFindmypastPerson)bob).Id));
            // Undo clears Ann's id, and redo puts "FMP-7" back before it is overwritten.
            Commands.Undo();
            Assert.Null(fmp.Id);
            Commands.Redo();
            fmp.Id = "FMP-9";
            // Overwriting Ann's id leaves two rows in all, one per person, not one row per value
            // set.
            Assert.Equal(2, _tree.Db.DbPersonExternalManagerImpl.GetAll().Count);

            // This id is read from the FamilySearchID fact's text, not stored with the
            // IFindmypastPerson ids. Bob has no such fact, so his reads null.
            var fsid = _tree.Fact(ann, FactTypeID.FamilySearchID, null, text: "KWQ7-ABC");
            ((IFamilySearchFact)fsid).Status = "Matched";
            Assert.Equal("KWQ7-ABC", ((IFamilySearchPerson)ann).Id);
            Assert.Null(((IFamilySearchPerson)bob).Id);

            // After reopening, both ids and the fact's Status come back from the stored tree.
            _tree.Reopen();
            var again = _tree.Data.People.Get(ann.ID);
            Assert.Equal(("FMP-9", "KWQ7-ABC"), (((IFindmypastPerson)again).Id, ((IFamilySearchPerson)again).Id));
            Assert.Equal("Matched", ((IFamilySearchFact)again.Facts.GetPreferred(FactTypeID.FamilySearchID)).Status);
            ((IFindmypastPerson)_tree.Data.People.Get(bob.ID)).Id = "";
            Assert.Null(((IFindmypastPerson)_tree.Data.People.Get(bob.ID)).Id);
            Assert.Single(_tree.Db.DbPersonExternalManagerImpl.GetAll());
        }

        // ---- tree settings

        [Fact]
        public void TreeVaultSettingsAreStoredInTheTreeWithTheAccountPrivatized()
        {
            var settings = (ITreeVaultSettings)Dm.Settings;
            int changed = 0;
            // Counts TreeVaultChanged events; after the setters below the count must be exactly 2.
            Dm.Settings.TreeVaultChanged += () => changed++;
            // On a new tree the backup and media options are unset (null) and the offline notice
            // is on.
            Assert.Null(settings.TreeVaultAutoBackup);
            Assert.Null(settings.TreeVaultIncludeMedia);
            Assert.True(settings.TreeVaultDisplayIsOfflineNotification);

            settings.TreeVaultAccount = "smk-1234";
            settings.TreeVaultIncludeMedia = true;
            // The media flag is set twice with the same value; the event count of 2 is checked
            // after all these setters.
            settings.TreeVaultIncludeMedia = true;
            settings.TreeVaultAutoBackup = false;
            settings.TotalMediaSize = 4096;
            settings.LastFileLocationURI = new Uri("https://example.org/trees/7");
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            Dm.Settings.PersonsMRUList = new List<IPerson> { bob, ann };
            Dm.LastVisitedWS = 3;

            // The raw stored account value is non-empty but does not contain the plain text, yet
            // the property reads it back as plain text after reopening.
            string stored = _tree.Db.DbSettingsManager.TreeVaultAccount;
            Assert.False(string.IsNullOrEmpty(stored));
            Assert.DoesNotContain("smk-1234", stored);
            Assert.Equal(2, changed);
            // After these settings, TreeVaultMediaStartSyncing reads true.
            Assert.True(settings.TreeVaultMediaStartSyncing);

            _tree.Reopen();
            settings = _tree.Data.Settings;
            Assert.Equal("smk-1234", settings.TreeVaultAccount);
            // The stored media size comes back with TotalMediaSizeValidityFlag true.
            Assert.Equal((true, false, 4096L, true), (settings.TreeVaultIncludeMedia, settings.TreeVaultAutoBackup, settings.TotalMediaSize, settings.TotalMediaSizeValidityFlag));
            Assert.Equal("https://example.org/trees/7", settings.LastFileLocationURI.OriginalString);
            // The recently used people list keeps its order, Bob before Ann, across the reopen.
            Assert.Equal(new[] { bob.ID, ann.ID }, _tree.Data.Settings.PersonsMRUList.Select(p => p.ID));
            Assert.Equal(3, _tree.Data.LastVisitedWS);

            // Resetting returns the backup option to unset (null), and a null account reads back
            // as null.
            settings.ResetTreeVaultAutoBackup();
            Assert.Null(settings.TreeVaultAutoBackup);
            settings.TreeVaultAccount = null;
            Assert.Null(settings.TreeVaultAccount);
        }

        [Fact]
        public void FileSettingsAreKeptInTheTreeThroughTheProjectSettingsProvider()
        {
            // File settings go through the static ProjectSettingsProvider.DataProvider, so it must
            // point at this tree's database before they are read or written.
            ProjectSettingsProvider.DataProvider = _tree.Db;
            try
            {
                Assert.False(Dm.Settings.FilePrivitized);
                Dm.Settings.FilePrivitized = true;
                Dm.Settings.FileBackupDate = "2024-05-01";
                Dm.Settings.PeCoFactTypes = new OrderedFactTypesList { new OrderedFactTypeItem(FactTypeID.Death, 0), new OrderedFactTypeItem(FactTypeID.Birth, 1) };

                _tree.Reopen();
                // The reopened tree has a new Db, so the provider is pointed at it again before
                // the values are read.
                ProjectSettingsProvider.DataProvider = _tree.Db;
                var settings = _tree.Data.Settings;
                Assert.Equal((true, "2024-05-01"), (settings.FilePrivitized, settings.FileBackupDate));
                // The ordered fact types keep their order across the reopen, Death before Birth.
                Assert.Equal(new[] { FactTypeID.Death, FactTypeID.Birth }, settings.PeCoFactTypes.Select(t => t.ID));
            }
            finally
            {
                // Cleared in finally so that no later test finds the provider still pointing at
                // this tree, even when an assert fails.
                ProjectSettingsProvider.DataProvider = null;
            }
        }
    }
}
