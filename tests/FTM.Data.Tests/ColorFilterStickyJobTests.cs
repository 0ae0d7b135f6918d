/*
 * Builds a three-generation family for each test, then drives colour coding, custom groups,
 * dynamic filters and sticky notes through the data manager and checks what each step leaves
 * behind. Most tests make a change, read it back and call Commands.Undo, checking the recorded
 * description and the restored state, which shows each change was recorded as an undoable command.
 * The constructor replaces CommandManager.Current, and the "CommandManager" collection keeps these
 * tests from running in parallel with the others that share that manager. The helpers near the end
 * turn persons into ids and colours into ARGB integers, so that assertions compare plain numbers.
 * Two small test doubles stand in for a UI synchronization context and a sticky note sync
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.DynamicFilters;
using FTM.Data.Commands.Person;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Managers.StickyNotes;
using FTM.Data.StickyNotes;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>
    /// Colour coding, custom groups and dynamic filters through DataManager.DynamicFilter and
    /// the DataManager filter calls, and sticky notes through DataManager.StickyNoteManager and FtmPerson.
    /// Each test works on a three-generation family: the four grandparents FF, FM, MF, MM, the parents Fa and
    /// Mo, the root Root with his wife and their child Kid.
    /// </summary>
    [Collection("CommandManager")]
    public class ColorFilterStickyJobTests : TreeTestBase
    {
        /// <summary>
        /// Each test gets a fresh tree. In it FF, Fa, Root and Kid share family name A, and MF and
        /// Mo share C, which the dynamic filter tests query by FamilyName.
        /// </summary>
        private readonly IPerson _ff, _fm, _mf, _mm, _fa, _mo, _root, _wife, _kid;

        public ColorFilterStickyJobTests()
        {
            // The text between slashes becomes the family name: the filter SQL later finds FF, Fa
            // and Root with FamilyName = 'A'.
            _ff = _tree.Person("FF /A/", Sex.Male); _fm = _tree.Person("FM /B/", Sex.Female);
            _mf = _tree.Person("MF /C/", Sex.Male); _mm = _tree.Person("MM /D/", Sex.Female);
            _fa = _tree.Person("Fa /A/", Sex.Male); _mo = _tree.Person("Mo /C/", Sex.Female);
            _root = _tree.Person("Root /A/", Sex.Male); _wife = _tree.Person("Wife /E/", Sex.Female); _kid = _tree.Person("Kid /A/", Sex.Male);
            // Each call makes one union. Root's parents are Fa and Mo, and their parents are FF
            // with FM and MF with MM, so Root has six ancestors above him and Kid is the only
            // descendant below him.
            Child(_ff, _fm, _fa); Child(_mf, _mm, _mo); Child(_fa, _mo, _root); Child(_root, _wife, _kid);
            // This runs after the family is built, so each test starts from a new command manager
            // instance.
            CommandManager.Current = new CommandManager();
        }

        /// <summary>
        /// The cast gives access to the colour-coding calls on the concrete manager. It throws
        /// InvalidCastException if DynamicFilter is some other implementation.
        /// </summary>
        private FtmDynamicFilterManager Colors => (FtmDynamicFilterManager)Dm.DynamicFilter;

        // ---- colour coding ----

        [Fact]
        public void PersonColourIsAddedChangedAndRemovedEachAsAnUndoableColourCommand()
        {
            // Records the EventsToFire flags of every CommandDone event, so the last one can be
            // checked for a colour-coding refresh.
            var done = new List<EventsToFire>();
            Commands.CommandDone += (s, e) => done.Add(e.Data);

            // The first colours set on a person with none are recorded as "Color added", and both
            // colours come back in the order given.
            Colors.SetColorsForPerson(Id(_root), new List<Color?> { Color.Red, Color.Blue });
            Assert.Equal(new[] { Color.Red, Color.Blue }.Select(Argb), Colors.GetColorsForPerson(Id(_root)).Select(c => Argb(c.Value)));
            Assert.Equal("Color added", LastDescription());

            // Replacing an existing set, here two colours with one, is recorded as "Color
            // changed".
            Colors.SetColorsForPerson(Id(_root), new List<Color?> { Color.Green });
            Assert.Equal(Argb(Color.Green), Argb(Colors.GetColorForPerson(Id(_root)).Value));
            Assert.Equal("Color changed", LastDescription());

            // An empty list removes the person's colours entirely. With no other colouring in the
            // tree, no colour group is left.
            Colors.SetColorsForPerson(Id(_root), new List<Color?>());
            Assert.Null(Colors.GetColorForPerson(Id(_root)));
            Assert.Equal("Color removed", LastDescription());
            Assert.False(Colors.IsAnyColorGroup());

            // The undos run newest first: the first brings back Green, and the second brings back
            // the original two colours.
            Commands.Undo();
            Assert.Equal(Argb(Color.Green), Argb(Colors.GetColorForPerson(Id(_root)).Value));
            Commands.Undo();
            Assert.Equal(2, Colors.GetColorsForPerson(Id(_root)).Count());
            // Whatever command ran last, the last CommandDone event asks for the colour-coding
            // data to be refreshed.
            Assert.True(done.Last().HasFlag(EventsToFire.RefreshColorCodingData));
        }

        [Fact]
        public void ColouringAncestorsStopsAtTheRootAndWithDescendantsReplacesTheAncestorsOnlyGroupAndNullClearsIt()
        {
            // With false, only the root and his six ancestors are coloured. The wife and the child
            // are left out.
            Colors.ColorAllAncestors(_root, Color.Green, false);

            Assert.Equal(Argb(Color.Green), Argb(Colors.GetColorForAncestors(Id(_root)).Value));
            foreach (var person in new[] { _ff, _fm, _mf, _mm, _fa, _mo, _root })
                Assert.Equal(new[] { Argb(Color.Green) }, PersonColors(person));
            Assert.Empty(PersonColors(_wife));
            Assert.Empty(PersonColors(_kid));
            Assert.Equal("Ancestors colors changed", LastDescription());

            // With true, the ancestors-only group of Root is replaced rather than kept beside the
            // new one. That is why FF ends with Red alone and not Green plus Red, and why Kid now
            // joins.
            Colors.ColorAllAncestors(_root, Color.Red, true);
            Assert.Null(Colors.GetColorForAncestors(Id(_root)));
            Assert.Equal(Argb(Color.Red), Argb(Colors.GetColorForAncestorsDescendants(Id(_root)).Value));
            Assert.Equal(new[] { Argb(Color.Red) }, PersonColors(_kid));
            Assert.Equal(new[] { Argb(Color.Red) }, PersonColors(_ff));

            // A null colour removes the ancestors-and-descendants group, and the command is
            // described as a clearing.
            Colors.ColorAllAncestors(_root, null, true);
            Assert.Null(Colors.GetColorForAncestorsDescendants(Id(_root)));
            Assert.Empty(PersonColors(_ff));
            Assert.Equal("Ancestors colors cleared", LastDescription());

            // There are three colour commands here. Two undos go back to the green ancestors-only
            // state, and the third leaves Root with no ancestor group.
            Commands.Undo();
            Commands.Undo();
            Assert.Equal(new[] { Argb(Color.Green) }, PersonColors(_ff));
            Assert.Empty(PersonColors(_kid));
            Commands.Undo();
            Assert.Null(Colors.GetColorForAncestors(Id(_root)));
            Assert.Empty(PersonColors(_ff));
        }

        [Fact]
        public void DescendantsColourReachesChildrenButNotSpouses()
        {
            // Starting from Fa, the colour follows child links down to Root and Kid. It does not
            // go across to spouses (Mo, Wife) or up to parents (FF).
            Colors.ColorAllDescendants(_fa, Color.Yellow);

            Assert.Equal(Argb(Color.Yellow), Argb(Colors.GetColorForDescenders(Id(_fa)).Value));
            foreach (var person in new[] { _fa, _root, _kid })
                Assert.Equal(new[] { Argb(Color.Yellow) }, PersonColors(person));
            Assert.Empty(PersonColors(_mo));
            Assert.Empty(PersonColors(_wife));
            Assert.Empty(PersonColors(_ff));
            Assert.Equal("Descendants color changed", LastDescription());

            // A null colour removes the descendants colour from every person it reached.
            Colors.ColorAllDescendants(_fa, null);
            Assert.Empty(PersonColors(_kid));
            Assert.Equal("Color removed from descendants", LastDescription());
            Commands.Undo();
            Assert.Equal(new[] { Argb(Color.Yellow) }, PersonColors(_kid));
        }

        [Fact]
        public void FourColourAncestorsGiveEachGrandparentLineItsColour()
        {
            // The four colours go to the four grandparent lines in the order FF, FM, MF, MM, as
            // the assertions below show.
            var quad = new QuadColor(new[] { Color.Aqua, Color.Brown, Color.Coral, Color.Gold });
            // The false flag is the same one the following GetFourColorsForPerson call reads back:
            // the quad is stored under false and nothing under true.
            Colors.SetAllAncestorsFourColors(_root, quad, false);

            Assert.Equal(quad, Colors.GetFourColorsForPerson(Id(_root), false));
            Assert.Null(Colors.GetFourColorsForPerson(Id(_root), true));
            Assert.Equal(new[] { Argb(Color.Aqua) }, PersonColors(_ff));
            Assert.Equal(new[] { Argb(Color.Brown) }, PersonColors(_fm));
            Assert.Equal(new[] { Argb(Color.Coral) }, PersonColors(_mf));
            Assert.Equal(new[] { Argb(Color.Gold) }, PersonColors(_mm));
            // Each parent takes the colour of its own father's line: Fa gets FF's Aqua and Mo gets
            // MF's Coral. Kid, below Root, gets none.
            Assert.Equal(new[] { Argb(Color.Aqua) }, PersonColors(_fa));
            Assert.Equal(new[] { Argb(Color.Coral) }, PersonColors(_mo));
            Assert.Empty(PersonColors(_kid));
            Assert.Equal("Ancestors color changed", LastDescription());

            // A change of sex recomputes the lines from the root: the same persons keep the same colours.
            Colors.ChangeGender(_fa);
            // Fa keeps Aqua and MM keeps Gold, so the recomputation does not swap the lines after
            // Fa's sex flips.
            Assert.Equal(new[] { Argb(Color.Aqua) }, PersonColors(_fa));
            Assert.Equal(new[] { Argb(Color.Gold) }, PersonColors(_mm));
            Assert.Equal("Ancestors colors changed", LastDescription());

            // Undoing the sex change and then the four-colour command leaves Root with no quad and
            // MM uncoloured.
            Commands.Undo();
            Commands.Undo();
            Assert.Null(Colors.GetFourColorsForPerson(Id(_root), false));
            Assert.Empty(PersonColors(_mm));
        }

        [Fact]
        public void ResetClearsAllColourCodingAndUndoBringsItBack()
        {
            // Kid gets his own Red colour and is also reached by the Yellow descendants colour of
            // Fa.
            Colors.SetColorsForPerson(Id(_kid), new List<Color?> { Color.Red });
            Colors.ColorAllDescendants(_fa, Color.Yellow);

            // One reset removes both the per-person colour and the group colour as a single
            // command.
            Colors.ResetPersonsColor();
            Assert.False(Colors.IsAnyColorGroup());
            Assert.Empty(PersonColors(_kid));
            Assert.Equal("All color coding cleared", LastDescription());

            Commands.Undo();
            Assert.True(Colors.IsAnyColorGroup());
            // After the undo Kid's colours come back with his own colour first and the group
            // colour after it.
            Assert.Equal(new[] { Argb(Color.Red), Argb(Color.Yellow) }, PersonColors(_kid));
        }

        [Fact]
        public void CheckingADeletedPersonTakesItOutOfEveryGroup()
        {
            // The custom group holds MM and Kid, and MM is also in Root's green ancestor group.
            long group = Colors.SaveCustomGroup(new long[] { Id(_mm), Id(_kid) }, Color.Pink, "Mine");
            Colors.ColorAllAncestors(_root, Color.Green, false);
            // The deletion runs inside a person-delete command, so the colour check that follows
            // becomes a separate undo step.
            using (PersonCommandCreator.Create<CommandDeletePerson>(1))
                Dm.People.Delete(Dm.People.Get(_mm.ID));

            // Only the persons passed in are checked. MM is dropped from every group, and Kid, who
            // still exists, stays.
            Colors.CheckPersonsColorCoding(new[] { _mm, _kid });

            Assert.Equal(new[] { Id(_kid) }, Colors.GetPersonsForGroup(group));
            Assert.Empty(PersonColors(_mm));
            // MF is still green, so the ancestor group is trimmed to the remaining persons, not
            // removed.
            Assert.Equal(new[] { Argb(Color.Green) }, PersonColors(_mf));
            Assert.Equal("Color changed", LastDescription());
            // This single undo reverts the colour check, which puts MM back into the custom group.
            Commands.Undo();
            Assert.Equal(new[] { Id(_mm), Id(_kid) }, Colors.GetPersonsForGroup(group));
        }

        // ---- custom groups ----

        [Fact]
        public async Task CustomGroupIsSavedUpdatedListedReadPerPersonAndDeleted()
        {
            // The returned id is used for every later lookup of the group. The member list comes
            // back in the order given.
            long group = Colors.SaveCustomGroup(new long[] { Id(_ff), Id(_kid) }, Color.Pink, "Mine");

            Assert.Equal(new[] { Id(_ff), Id(_kid) }, Colors.GetPersonsForGroup(group));
            var info = Colors.GetGroups(true).Single(g => g.GroupID == group);
            // Name, member count and colour are compared as one tuple, and the colour is compared
            // as ARGB because of the Color equality rules noted at Argb.
            Assert.Equal(("Mine", 2L, Argb(Color.Pink)), (info.CustomGroupName, info.PersonsCount, Argb(info.GroupColor)));
            // A person can be in several groups. The colour entries are flattened to the ids of
            // their groups, and here the only one is the custom group.
            var kidGroups = Colors.GetColorGroupsForPerson(_kid);
            Assert.Equal(new[] { group }, kidGroups.SelectMany(c => c.Groups).Select(g => g.GroupID));
            Assert.Single(await Colors.GetColorGroupsForPersonAsync(_kid));

            Colors.UpdateCustomGroup(group, Color.Olive, "Renamed");
            info = Colors.GetGroups(true).Single(g => g.GroupID == group);
            Assert.Equal(("Renamed", 2L, Argb(Color.Olive)), (info.CustomGroupName, info.PersonsCount, Argb(info.GroupColor)));

            // After deletion the group id finds no persons, and GetGroups(false) returns nothing,
            // because no other group exists in this test.
            Colors.DeleteGroup(group);
            Assert.Empty(Colors.GetPersonsForGroup(group));
            Assert.Empty(Colors.GetGroups(false));

            // The DataManager call makes a custom group with no colour and returns its id as int.
            // The colour manager reads it back like any other group.
            int viaDm = Dm.AddCustomGroup(new long[] { Id(_wife) }, null, "Other");
            Assert.Equal(new[] { Id(_wife) }, Colors.GetPersonsForGroup(viaDm));
        }

        [Fact]
        public void RefreshRecomputesRootedGroupsButACustomGroupKeepsItsPersons()
        {
            long custom = Colors.SaveCustomGroup(new long[] { Id(_ff), Id(_kid) }, Color.Pink, "Mine");
            // Root's descendants group is found below by its root person id, since its id is not
            // returned.
            Colors.ColorAllDescendants(_root, Color.Yellow);
            long descendants = Colors.GetGroups(false).Single(g => g.RootPersonID == Id(_root)).GroupID;
            IPerson grandchild = _tree.Person("Grand /A/", Sex.Female);
            // The grandchild is added under Kid with no mother, after the descendants group was
            // computed, so the group does not yet hold her.
            Child(_kid, null, grandchild);

            // While updates are paused, UpdateGroup does not recompute the group: the new
            // grandchild is still missing until ResumeUpdate runs.
            Colors.PauseUpdate();
            Colors.UpdateGroup(custom);
            Colors.UpdateGroup(descendants);
            Assert.DoesNotContain(Id(grandchild), Colors.GetPersonsForGroup(descendants));
            Colors.ResumeUpdate();

            Assert.Contains(Id(grandchild), Colors.GetPersonsForGroup(descendants));
            // Refreshing the custom group leaves its hand-picked persons as they were. Only groups
            // tied to a root person are recomputed.
            Dm.RefreshDynamicFilter((int)custom);
            Assert.Equal(new[] { Id(_ff), Id(_kid) }, Colors.GetPersonsForGroup(custom));
        }

        // ---- dynamic filters ----

        [Fact]
        public void DynamicFilterRunsItsItemsInOrderAsTheyAreAddedUpdatedAndRemoved()
        {
            // A dynamic filter is kept as an ordered list of items, each with a SQL query. The
            // result is only computed on RefreshDynamicFilter.
            int filter = Dm.AddRegularDynamicFilter(Color.Red, "A family");
            // The 1L << 1 argument is 2, which is the value GetDynamicFilterItem later returns for
            // the item's tables.
            int include = Dm.AddDynamicFilterItem(filter, IncludeAll, "SELECT ID FROM Person WHERE FamilyName = 'A'", 0, 0, 1, 1L << 1, 0);
            int second = Dm.AddDynamicFilterItem(filter, IncludeAll, "SELECT ID FROM Person WHERE GivenName = 'Kid'", 0, 0, 0, 1L << 1, 0);
            // The first item finds FF, Fa, Root and Kid (family A). The second item, added with
            // operation 0, finds Kid and takes him out, which leaves three persons.
            Dm.RefreshDynamicFilter(filter);
            Assert.Equal(new[] { Id(_ff), Id(_fa), Id(_root) }, Dm.GetDynamicFilterPersons(filter));
            Assert.Equal(new[] { include, second }, Dm.GetAllDynamicFilterItemIds(filter));
            // GetFilterJSON joins the JSON of each item, in item order, into one JSON array.
            Assert.Equal("[" + IncludeAll + "," + IncludeAll + "]", Dm.GetFilterJSON(filter));

            // OperationID 1 keeps only the persons the item finds.
            Dm.UpdateDynamicFilterItem(second, filter, IncludeAll, "SELECT ID FROM Person WHERE GivenName = 'Root'", 1, 0, 1, 1, 0, 1L << 1);
            Dm.RefreshDynamicFilter(filter);
            Assert.Equal(new[] { Id(_root) }, Dm.GetDynamicFilterPersons(filter));
            // Only the SQL, the operation, the order and the tables are checked. The discarded out
            // values are not asserted.
            Dm.GetDynamicFilterItem(second, out _, out string sql, out int operation, out _, out _, out int order, out long tables, out _);
            Assert.Equal(("SELECT ID FROM Person WHERE GivenName = 'Root'", 1, 1, 2L), (sql, operation, order, tables));

            // With the second item gone, the first item's result stands alone and Kid is back.
            Dm.RemoveDynamicFilterItem(second);
            Dm.RefreshDynamicFilter(filter);
            Assert.Equal(new[] { Id(_ff), Id(_fa), Id(_root), Id(_kid) }, Dm.GetDynamicFilterPersons(filter));
            Assert.Contains(Dm.GetDynamicFilters(), g => g.GroupID == filter && g.CustomGroupName == "A family");

            // Removing all items with true also removes the filter itself, so its id is no longer
            // valid.
            Dm.RemoveAllFiltersItems(filter, true);
            Assert.False(Dm.IsValidFilter(filter));
        }

        [Fact]
        public void OldVersionItemKeepsTheOldFiltersPersonsInItsOwnListThatUndoOfItsRemovalRestores()
        {
            // The custom group plays the part of an old-style filter whose persons are a stored
            // list, not a query.
            int old = Dm.AddCustomGroup(new long[] { Id(_mm), Id(_mo) }, null, "Old");
            int filter = Dm.AddRegularDynamicFilter(null, "Copy");

            // The old group's persons are copied into a list owned by the new item. The SQL passed
            // in is replaced by a query on that list, which the test checks below.
            int item = Dm.AddOldVersionDynamicFilterItem(filter, old, IncludeAll, "ignored", 0, 1, 1, 0, 0);

            // The list is read back as int ids, so the expected values are cast from long.
            Assert.Equal(new[] { (int)Id(_mm), (int)Id(_mo) }, Dm.GetPersonsFromFilterItemList(item));
            Assert.Equal(new[] { Id(_mm), Id(_mo) }, Dm.GetDynamicFilterPersons(filter));
            Dm.GetDynamicFilterItem(item, out _, out string sql, out _, out _, out _, out _, out _, out _);
            // The list table name is built from the item id, so each old-version item reads its
            // own list.
            Assert.Equal("SELECT ID FROM FilterItemList_" + item, sql);
            // The returned string is the name of a temporary list holding just Kid.
            // GetPersonsFromFilterData reads persons from such named lists.
            string temp = Dm.CreateTempFilterItemListWithIDs(new List<int> { (int)Id(_kid) });
            Assert.Equal(new[] { (int)Id(_kid) }, Dm.GetPersonsFromFilterData(new List<Tuple<string, int>> { Tuple.Create(temp, 1) }));

            // The removal is wrapped in its own command boundary so that one Undo can restore it.
            using (new CommandBoundary("remove item"))
                Dm.RemoveDynamicFilterItem(item);
            // Removing the item also empties its person list. After the undo below, the list and
            // the item both come back, and the refresh finds MM and Mo again.
            Assert.Equal(0, Dm.GetPersonsCountInFilterItemList(item));
            Assert.Empty(Dm.GetAllDynamicFilterItemIds(filter));

            Commands.Undo();
            Dm.RefreshDynamicFilter(filter);
            Assert.Equal(new[] { Id(_mm), Id(_mo) }, Dm.GetDynamicFilterPersons(filter));
        }

        [Fact]
        public void DynamicFilterCommandsNameTheFilterAndUndoItsChanges()
        {
            var items = new[] { new FilterItem("Smiths") };
            int filter;
            // The command's title is the first item's FilterTitle. Everything done before the
            // using block ends is recorded under this one command.
            using (var command = (CommandBoundary)DynamicFilterCommandCreator.Create<CommandSaveDynamicFilter>(items))
            {
                // Title and Description are compared after Render, which turns them into the text
                // shown to the user.
                Assert.Equal(("Smiths", "Filter saved"), (Render(command.Title), Render(command.Description)));
                filter = Dm.AddRegularDynamicFilter(Color.Red, "Smiths");
                Dm.AddDynamicFilterItem(filter, IncludeAll, "SELECT ID FROM Person WHERE FamilyName = 'C'", 0, 0, 1, 1L << 1, 0);
                Dm.RefreshDynamicFilter(filter);
            }
            Assert.Equal(new[] { Id(_mf), Id(_mo) }, Dm.GetDynamicFilterPersons(filter));

            // The description counts the items passed to the creator, here 1, which gives "1
            // filters edited".
            using (var command = (CommandBoundary)DynamicFilterCommandCreator.Create<CommandManageDynamicFilter>(items))
            {
                Assert.Equal(("Manage filters", "1 filters edited"), (Render(command.Title), Render(command.Description)));
                Dm.RemoveAllFiltersItems(filter, true);
            }
            Assert.False(Dm.IsValidFilter(filter));

            // The first undo brings back the filter and its one item. The second undo takes away
            // the saved filter altogether.
            Commands.Undo();
            Assert.Equal(new[] { Id(_mf), Id(_mo) }, Dm.GetDynamicFilterPersons(filter));
            Assert.Single(Dm.GetAllDynamicFilterItemIds(filter));
            Commands.Undo();
            Assert.False(Dm.IsValidFilter(filter));

            // With no filter item the save command has no title.
            using (var command = (CommandBoundary)DynamicFilterCommandCreator.Create<CommandSaveDynamicFilter>(new FilterItem[0]))
                Assert.Equal((null, "Filter saved"), (command.Title, Render(command.Description)));
        }

        [Fact]
        public void OneFilterIsCreatedAndDeletedUnderItsOwnCommandsAndUndone()
        {
            var item = new FilterItem("Hales");
            int filter;
            // The create and delete commands take a single item, and its title names the filter in
            // both the title and the description.
            using (var command = (CommandBoundary)DynamicFilterCommandCreator.Create<CommandCreateDynamicFilter>(item))
            {
                Assert.Equal(("Hales", "Created filter Hales"), (Render(command.Title), Render(command.Description)));
                filter = Dm.AddRegularDynamicFilter(Color.Red, "Hales");
            }
            Assert.True(Dm.IsValidFilter(filter));
            using (var command = (CommandBoundary)DynamicFilterCommandCreator.Create<CommandDeleteDynamicFilter>(item))
            {
                Assert.Equal(("Hales", "Removed filter Hales"), (Render(command.Title), Render(command.Description)));
                Dm.RemoveAllFiltersItems(filter, true);
            }
            Assert.False(Dm.IsValidFilter(filter));
            // Undo runs newest first: first the deletion is reverted, then the creation.
            Commands.Undo();
            Assert.True(Dm.IsValidFilter(filter));
            Commands.Undo();
            Assert.False(Dm.IsValidFilter(filter));
        }

        // ---- sticky notes ----

        [Fact]
        public void StickyNotesAreAddedCountedAndRemovedOnAPerson()
        {
            var notes = Dm.StickyNoteManager;
            var person = (FtmPerson)Dm.People.Get(_root.ID);
            var counts = new List<int>();
            // Each count event carries the person's note count after the change, so the two adds
            // give 1 and then 2.
            notes.PersonStickyNoteCountChanged += (s, e) => counts.Add(e.Count);

            person.AddStickyNote(Note("hello", "al@x"));
            person.AddStickyNote(Note("again", "bo@x"));
            Assert.Equal(new[] { 1, 2 }, counts);
            // An add through FtmPerson is recorded as a sticky-note macro command on the undo
            // stack.
            Assert.IsType<StickyNoteMacroCommand>(Commands.UndoCommand);
            // The tuple holds the person's count, the number of unread notes in the tree, and the
            // number of notes by one creator. New notes start unread, so there are 2.
            Assert.Equal((2, 2, 1), (person.GetStickyNoteCount(), notes.GetUnreadStickyNoteCount(), notes.CountStickyNotesByCreatorEmail("al@x")));
            Assert.Equal(new[] { "hello", "again" }, person.GetStickyNotes().Select(n => n.Text));
            Assert.Equal(new[] { (int)Id(_root) }, notes.GetStickyNotePersonIDs(false, false));
            Assert.Equal(new[] { "al@x", "bo@x" }, notes.GetAllCreatorEmails());

            // The removed note is counted as deleted, and the count event reports the one note
            // left.
            person.RemoveStickyNote(person.GetStickyNotes()[0]);
            Assert.Equal((1, 1, 1), (person.GetStickyNoteCount(), notes.GetDeletedNotesCount(), counts.Last()));
            // The undo puts the note back and takes it out of the deleted count.
            Commands.Undo();
            Assert.Equal((2, 0), (person.GetStickyNoteCount(), notes.GetDeletedNotesCount()));

            // Removing all notes sends both to the deleted list. Each deleted note keeps the
            // person name it was made with.
            person.RemoveAllStickyNotes();
            Assert.Equal(0, person.GetStickyNoteCount());
            Assert.Equal(new[] { "Root A", "Root A" }, notes.GetDeletedStickyNotes().Select(n => n.PersonName));
        }

        [Fact]
        public void ReadingStickyNotesIsBatchedIntoOneEventPerPerson()
        {
            var person = (FtmPerson)Dm.People.Get(_root.ID);
            person.AddStickyNote(Note("hello", "al@x"));
            person.AddStickyNote(Note("again", "bo@x"));
            var events = new List<StickyNotesUpdatedEventArgs>();
            // Subscribed after the adds, so only events raised by reading are recorded.
            Dm.StickyNoteManager.StickyNotesUpdated += (s, e) => events.Add(e);

            // As on the program's UI thread: the calls of one turn queue their notes, the batch runs after them.
            var ui = new QueuedContext();
            // SynchronizationContext.Current is per thread. The previous context is kept so the
            // finally block can restore it even if a read throws, and later tests on this thread
            // are not left with the queued context.
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            try
            {
                // Each read posts its work to the queued context instead of raising an event right
                // away.
                foreach (var note in person.GetStickyNotes())
                    Dm.StickyNoteManager.ReadStickyNote(note);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            // Nothing has been raised yet, because the posted work waits in the queue.
            Assert.Empty(events);
            // Draining the queue runs the batch. The two reads of the same person then come out as
            // one event that lists both notes.
            ui.RunQueued();

            var read = Assert.Single(events);
            Assert.Equal((int)Id(_root), read.PersonID);
            Assert.Equal(new[] { "hello", "again" }, read.Updated.Select(n => n.Text));
            // Both notes now count as read, so the tuple goes from two unread to two read.
            Assert.Equal((0, 2), (Dm.StickyNoteManager.GetUnreadStickyNoteCount(), Dm.StickyNoteManager.GetReadStickyNoteCount()));
        }

        [Fact]
        public void SyncProviderEventsAreForwardedUntilTheProviderIsReplaced()
        {
            var notes = (FtmStickyNoteManager)Dm.StickyNoteManager;
            ((FtmPerson)Dm.People.Get(_root.ID)).AddStickyNote(Note("hello", "al@x"));
            var seen = new List<string>();
            notes.PersonStickyNoteCountChanged += (s, e) => seen.Add("count " + e.PersonID + "=" + e.Count);
            // Both events are turned into strings, so one ordered list can check the kind, the
            // person, the notes and the number of deleted ids together.
            notes.StickyNotesUpdated += (s, e) => seen.Add("updated " + e.PersonID + ": " + string.Join(",", e.Updated.Select(n => n.Text)) + " -" + e.DeletedIds.Count);
            var first = new SyncProvider();
            var second = new SyncProvider();
            // These are the stored rows for Root, which hold the one "hello" note, passed as the
            // provider's updated notes.
            IList<IDbStickyNote> rows = ((IDbManagersProvider)Dm.NextDB).DbStickyNoteManager.GetNotesForPerson(Id(_root));

            // Once set, the provider's count and change events are forwarded as the manager's own
            // events.
            notes.SetStickyNoteSyncServiceProvider(first);
            first.RaiseCount(Id(_root), 5);
            first.RaiseChanged(Id(_root), rows);
            // Setting the second provider stops the forwarding from the first. Its later count of
            // 9 does not appear, while the second's 7 does.
            notes.SetStickyNoteSyncServiceProvider(second);
            first.RaiseCount(Id(_root), 9);
            second.RaiseCount(Id(_root), 7);

            // The "-1" is the count of DeletedIds, which SyncProvider always fills with a single
            // id.
            Assert.Equal(new[] { $"count {Id(_root)}=5", $"updated {Id(_root)}: hello -1", $"count {Id(_root)}=7" }, seen);
        }

        // ---- helpers ----

        private const string IncludeAll = "{\"Type\":1}";

        /// <summary>
        /// Creates one union, attaches the father and the mother (when given) as spouses, and then
        /// attaches the child. A null mother leaves the child with one parent.
        /// </summary>
        private void Child(IPerson father, IPerson mother, IPerson child)
        {
            var union = (IRelationship)Dm.Relationships.Create(new RelationshipData());
            Dm.Kinship.AttachSpouse("H", father, union);
            if (mother != null) Dm.Kinship.AttachSpouse("W", mother, union);
            Dm.Kinship.AttachChild(child, union);
        }

        /// <summary>
        /// The id is cast through int, so it compares equal to the int ids that some calls return
        /// once they are widened or cast.
        /// </summary>
        private static long Id(IPerson person) => (int)person.ID;

        /// <summary>
        /// System.Drawing.Color equality also compares the name and the known-colour state, so
        /// Color.Red does not equal a colour with the same ARGB value. Comparing ToArgb integers
        /// avoids that.
        /// </summary>
        private static int Argb(Color color) => color.ToArgb();

        /// <summary>
        /// ToList takes a snapshot at call time, so a later colour change cannot alter a value that
        /// was already compared.
        /// </summary>
        private IEnumerable<int> PersonColors(IPerson person) => Colors.GetColorsForPerson((int)person.ID).Select(Argb).ToList();

        /// <summary>
        /// Every note belongs to Root, under the fixed name "Root A" that the deleted-notes
        /// assertion expects. The author email is what the creator counts group by.
        /// </summary>
        private StickyNote Note(string text, string email) =>
            new StickyNote(0) { PersonID = Id(_root), PersonName = "Root A", Text = text, AuthorEmail = email, Author = email, Date = new DateTime(2020, 1, 2) };

        /// <summary>
        /// The command creators only need a title from each item.
        /// </summary>
        private sealed class FilterItem : IFilterItem
        {
            public FilterItem(string title) => FilterTitle = title;
            public string FilterTitle { get; }
        }

        /// <summary>A single-threaded context: posted work waits until RunQueued.</summary>
        private sealed class QueuedContext : SynchronizationContext
        {
            /// <summary>
            /// Posted callbacks and their states wait here in FIFO order. Send is not overridden,
            /// so the base class runs it at once.
            /// </summary>
            private readonly Queue<Tuple<SendOrPostCallback, object>> _queue = new Queue<Tuple<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue(Tuple.Create(d, state));

            /// <summary>
            /// The count is checked on each pass, so work posted while the queue drains also runs
            /// before RunQueued returns.
            /// </summary>
            public void RunQueued()
            {
                while (_queue.Count > 0)
                {
                    var work = _queue.Dequeue();
                    work.Item1(work.Item2);
                }
            }
        }

        /// <summary>
        /// A hand-driven provider: the test raises its events directly to check which provider the
        /// manager still listens to.
        /// </summary>
        private sealed class SyncProvider : IStickyNoteSyncServiceProvider
        {
            public event EventHandler<StickyNotesChagedArgs> StickyNotesChaged;
            public event EventHandler<StickyNotesCountChagedArgs> StickyNotesCountChaged;

            public void RaiseCount(long personId, int count) =>
                StickyNotesCountChaged?.Invoke(this, new StickyNotesCountChagedArgs { PersonID = personId, Count = count });

            /// <summary>
            /// Always reports one deleted id, 99, whatever the person, so the forwarded event's
            /// DeletedIds count is 1.
            /// </summary>
            public void RaiseChanged(long personId, IList<IDbStickyNote> updated) =>
                StickyNotesChaged?.Invoke(this, new StickyNotesChagedArgs { PersonID = personId, Updated = updated, DeletedIds = new List<int> { 99 } });
        }
    }
}
