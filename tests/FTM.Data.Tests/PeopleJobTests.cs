/*
 * Drives people and family edits the way the program does: each change runs inside a command from
 * PersonCommandCreator, RelationshipCommandCreator or BookmarkCommandCreator, so one using block
 * makes one undo step. The Add and Family helpers build the people, a marriage and two children
 * that most tests start from. Tests then check the DataManager, the Ftm* managers and the
 * Relationship objects, and walk the undo stack with Commands.Undo and Redo. Some changes are made
 * with no command around them, and the undo counts in those tests show they add no step. The
 * CommandManager collection keeps these tests from running in parallel with others in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Person;
using FTM.Data.Commands.Relationship;
using FTM.Data.Commands.Tags;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>
    /// People and families as the program runs them: through DataManager, the
    /// command creators, BusinessRules and the Ftm* classes, on a new tree.
    /// </summary>
    [Collection("CommandManager")]
    public class PeopleJobTests : TreeTestBase
    {
        /// <summary>Adds a person as the program does it: one undo step per person.</summary>
        private IPerson Add(string name, Sex sex)
        {
            // The name goes to the command for its description, and UpdateCommand records the new
            // person's id. Returning from inside the using still disposes the command, which
            // closes the step.
            using (var cmd = PersonCommandCreator.Create<CommandCreatePerson>(name))
            {
                var person = _tree.Person(name, sex);
                cmd.UpdateCommand((int)person.ID);
                return person;
            }
        }

        /// <summary>Ann and Bob married, with the children Cal and Dee.</summary>
        private (IPerson ann, IPerson bob, IPerson cal, IPerson dee, IRelationship union) Family()
        {
            var ann = Add("Ann /Lee/", Sex.Female);
            var bob = Add("Bob /Lee/", Sex.Male);
            var cal = Add("Cal /Lee/", Sex.Male);
            var dee = Add("Dee /Lee/", Sex.Female);
            // The marriage and the two child links are made without a command scope of their own.
            var union = _tree.Marry(ann, bob);
            Dm.Kinship.AttachChild(cal, union);
            Dm.Kinship.AttachChild(dee, union);
            return (ann, bob, cal, dee, union);
        }

        /// <summary>
        /// The surname list read from the person manager; the edit test checks it before and after
        /// a rename.
        /// </summary>
        private IList<string> Surnames() => ((FtmPersonManager)Dm.People).GetSurnames();

        /// <summary>
        /// A null person is shown as "-", so a missing father or mother shows up in a single string
        /// compare.
        /// </summary>
        private static string Names(params IPerson[] people) => string.Join(",", people.Select(p => p?.Name.ToString() ?? "-"));

        [Fact]
        public void CreatePersonGivesTheNameAndSexFactsAndUndoRemovesThePerson()
        {
            var ann = Add("Ann /Lee/", Sex.Female);

            Assert.Equal("Ann Lee", ann.Name.ToString());
            Assert.Equal(Sex.Female, ann.Sex);
            // A new person gets exactly a Name and a Sex fact, compared in fact-type id order so
            // that storage order does not matter.
            Assert.Equal(new[] { FactTypeID.Name, FactTypeID.Sex }, ann.Facts.GetAll().Select(f => f.Type.ID).OrderBy(id => (int)id));
            Assert.Equal(1, Dm.People.Count);

            Commands.Undo();
            Assert.Equal(0, Dm.People.Count);
            Assert.Null(Dm.People.Get(ann.ID));

            // Redo brings the person back under the same ID.
            Commands.Redo();
            Assert.Equal("Ann Lee", Dm.People.Get(ann.ID).Name.ToString());
        }

        [Fact]
        public void HomeAndCurrentPersonResolveAnyCacheTheHomeDetailsAndUndoRestoresThem()
        {
            // An empty tree has nobody for Any.
            Assert.Equal(PersonID.None, Dm.SetHomePerson(PersonID.Any));
            // With no home person, the cached home sex is Unknown.
            Assert.Equal(Sex.Unknown, Dm.HomePersonSex);

            var ann = Add("Ann /Lee/", Sex.Female);
            var bob = Add("Bob /Lee/", Sex.Male);
            using (PersonCommandCreator.Create<CommandSetHomePerson>("Ann Lee", (int)ann.ID))
                Assert.Equal(ann.ID, Dm.SetHomePerson(PersonID.Any));
            Assert.Equal(ann.ID, Dm.HomePerson);
            Assert.Equal(Sex.Female, Dm.HomePersonSex);
            // The cached home name keeps the surname slashes, unlike Name.ToString().
            Assert.Equal("Ann /Lee/", Dm.HomePersonName);
            // SetCurrentPerson(Any) also resolves to Ann.
            Assert.Equal(ann.ID, Dm.SetCurrentPerson(PersonID.Any));
            // Setting the home person does not set YourselfPerson.
            Assert.Equal(PersonID.None, Dm.YourselfPerson);

            using (PersonCommandCreator.Create<CommandSetHomePerson>("Bob Lee", (int)bob.ID))
                Dm.SetHomePerson(bob.ID);
            Assert.Equal(("Bob /Lee/", Sex.Male), (Dm.HomePersonName, Dm.HomePersonSex));

            Commands.Undo();
            // Undo restores the cached home name and sex along with the home person, not just the
            // id.
            Assert.Equal((ann.ID, "Ann /Lee/", Sex.Female), (Dm.HomePerson, Dm.HomePersonName, Dm.HomePersonSex));
            Commands.Undo();
            // Undoing the first home change leaves None and an empty cached name.
            Assert.Equal((PersonID.None, ""), (Dm.HomePerson, Dm.HomePersonName));
            Commands.Redo();
            Assert.Equal(ann.ID, Dm.HomePerson);
        }

        [Fact]
        public void AddingSpouseChildAndParentsBuildsTheFamilyAndUndoTakesItApart()
        {
            var ann = Add("Ann /Lee/", Sex.Female);
            IPerson bob, cal, ray, sue;
            IRelationship union, parents;
            using (PersonCommandCreator.Create<CommandCreateSpouse>("Bob Lee", "Ann Lee", (int)ann.ID))
            {
                bob = _tree.Person("Bob /Lee/", Sex.Male);
                // "E" attaches Bob as spouse and returns the new union, with Bob as its primary.
                union = BusinessRules.Relationships.AttachSpouse(new FamilyInfo { FocusPerson = ann }, bob, "E", Dm).Union;
            }
            using (PersonCommandCreator.Create<CommandCreateChild>("Cal Lee", "Ann Lee", (int)ann.ID))
            {
                cal = _tree.Person("Cal /Lee/", Sex.Male);
                // The child joins Ann's preferred relationship, which is the union just made, so
                // Bob becomes Cal's father.
                BusinessRules.Relationships.AttachChild(new FamilyInfo { FocusPerson = ann, Union = ann.GetPreferredRelationship() }, cal, Dm);
            }
            using (PersonCommandCreator.Create<CommandCreateParent>("Ray Fox", "Ann Lee", (int)ann.ID))
            {
                ray = _tree.Person("Ray /Fox/", Sex.Male);
                // Ann has no parents yet, so Parents is null and AttachParent creates a new
                // parents relationship with Ray in the "F" slot.
                parents = BusinessRules.Relationships.AttachParent(new FamilyInfo { FocusPerson = ann, Parents = ann.GetPreferredParents() }, "F", ray, Dm).Parents;
            }
            // The second parent joins the parents the first one made.
            using (PersonCommandCreator.Create<CommandCreateParent>("Sue Fox", "Ann Lee", (int)ann.ID))
            {
                sue = _tree.Person("Sue /Fox/");
                // The "M" slot is free, so Sue joins the existing parents rather than starting new
                // ones.
                Assert.Equal(parents, BusinessRules.Relationships.AttachParent(new FamilyInfo { FocusPerson = ann, Parents = ann.GetPreferredParents() }, "M", sue, Dm).Parents);
            }

            Assert.Equal((bob, ann), (union.Primary, union.Secondary));
            Assert.Equal((bob, ann), (ann.Spouse, bob.Spouse));
            Assert.Equal((bob, ann, union), (cal.Father, cal.Mother, cal.GetPreferredParents()));
            Assert.Equal((ray, sue, parents), (ann.Father, ann.Mother, ann.GetPreferredParents()));
            Assert.Equal(new[] { cal }, ann.GetChildren().Select(c => c.Person));
            // Five people and two relationships, the union and Ann's parents.
            Assert.Equal((5, 2), (Dm.People.Count, Dm.Relationships.Count));

            // The first two undos remove Sue and then Ray, and Ann's parents relationship goes
            // with them.
            Commands.Undo();
            Commands.Undo();
            Assert.Null(ann.Father);
            Assert.Equal(1, Dm.Relationships.Count);
            Commands.Undo();
            Assert.Empty(ann.GetChildren());
            Commands.Undo();
            Assert.Null(ann.Spouse);
            // After all four undos only Ann remains, with no relationships.
            Assert.Equal((1, 0), (Dm.People.Count, Dm.Relationships.Count));
        }

        [Fact]
        public void AttachParentStartsNewParentsWhenTheSlotIsTakenAndKeepsThePreferredOnes()
        {
            var ann = Add("Ann /Lee/", Sex.Female);
            var ray = Add("Ray /Fox/", Sex.Male);
            var tom = Add("Tom /Ng/", Sex.Male);
            var first = BusinessRules.Relationships.AttachParent(new FamilyInfo { FocusPerson = ann }, "F", ray, Dm).Parents;

            // The "F" slot of first is taken by Ray, so Tom starts a second parents relationship
            // as its primary.
            var second = BusinessRules.Relationships.AttachParent(new FamilyInfo { FocusPerson = ann, Parents = first }, "F", tom, Dm).Parents;

            Assert.NotEqual(first, second);
            Assert.Equal(tom, second.Primary);
            // Ann is linked to both parent relationships, while the first stays preferred, so her
            // father is still Ray.
            Assert.Equal(new[] { first.ID, second.ID }, ann.GetParents().Select(r => r.ID).OrderBy(id => (int)id));
            Assert.Equal(ray, ann.Father);
        }

        [Fact]
        public void AttachingAndDetachingExistingPeopleDissolvesEmptyUnionsAndUndoRestoresThem()
        {
            var (ann, bob, cal, _, union) = Family();
            var tom = Add("Tom /Ng/", Sex.Male);
            IRelationship second;
            // Tom joins Ann as a second husband; then a separate step makes that union Ann's
            // preferred relationship.
            using (RelationshipCommandCreator.Create<CommandAttachPerson>((int)ann.ID, "Ann Lee", "H"))
                second = BusinessRules.Relationships.AttachSpouse(new FamilyInfo { FocusPerson = ann }, tom, "H", Dm).Union;
            using (RelationshipCommandCreator.Create<CommandSetPreferredRelationship>((int)ann.ID, "Ann Lee", RelationshipNature.Spouse))
                ann.SetPreferredRelationship(second);
            Assert.Equal(tom, ann.Spouse);

            // The program still holds its people after the caches were emptied. The childless union
            // goes, and Ann's preferred spouse moves to her other union.
            Dm.FlushCache(FlushOption.Objects);
            using (RelationshipCommandCreator.Create<CommandDetachPerson>((int)tom.ID, "Tom Ng"))
                second.DetachSpouse(tom, Dm);
            Assert.Null(Dm.Relationships.Get(second.ID));
            Assert.Equal(bob, ann.Spouse);
            Assert.Empty(tom.GetRelationships(false));

            // A union with children and both partners stays when one child leaves.
            using (RelationshipCommandCreator.Create<CommandDetachPerson>((int)cal.ID, "Cal Lee"))
                union.DetachChild(cal, Dm);
            Assert.Null(cal.GetPreferredParents());
            Assert.Single(union.GetChildren(true));

            // Detaching someone who is no partner of the union is refused.
            Assert.Throws<InvalidOperationException>(() => union.DetachSpouse(tom, Dm));

            // Two undos restore Cal to the union with Bob as father, and then the dissolved union
            // with Tom as Ann's spouse.
            Commands.Undo();
            Commands.Undo();
            Assert.Equal((bob, union), (cal.Father, cal.GetPreferredParents()));
            Assert.Equal(tom, ann.Spouse);
            Assert.Equal(new[] { ann.ID }, tom.GetRelationships(false).Select(r => r.Secondary.ID));
        }

        [Fact]
        public void DetachingTheOnlyChildOfASingleParentDissolvesTheUnionAndMovesThePreferredParents()
        {
            var (ann, _, cal, _, union) = Family();
            var ray = Add("Ray /Fox/", Sex.Male);
            // With no union given, AttachChild creates a single-parent union with Ray as father.
            var single = BusinessRules.Relationships.AttachChild(new FamilyInfo { FocusPerson = ray }, cal, Dm).Union;
            cal.SetPreferredParents(single);
            Assert.Equal(ray, cal.Father);

            // Detached with no command. Cal was that union's only child, so it is removed and
            // Cal's preferred parents move back to Ann's union.
            single.DetachChild(cal, Dm);

            Assert.Null(Dm.Relationships.Get(single.ID));
            Assert.Empty(ray.GetRelationships(false));
            Assert.Equal((union, ann), (cal.GetPreferredParents(), cal.Mother));
        }

        [Fact]
        public void PreferredSpouseParentsAndChildOrderAreSetAndUndone()
        {
            var (ann, bob, cal, dee, union) = Family();
            var tom = Add("Tom /Ng/", Sex.Male);
            // A second union is added and Cal joins it, but the preferred spouse and parents stay
            // on the first until set.
            var second = BusinessRules.Relationships.AttachSpouse(new FamilyInfo { FocusPerson = ann }, tom, "H", Dm).Union;
            Dm.Kinship.AttachChild(cal, second);
            Assert.Equal((bob, union), (ann.Spouse, cal.GetPreferredParents()));

            using (RelationshipCommandCreator.Create<CommandSetPreferredRelationship>((int)ann.ID, "Ann Lee", RelationshipNature.Spouse))
                ann.SetPreferredRelationship(second);
            using (RelationshipCommandCreator.Create<CommandSetPreferredParent>((int)cal.ID, "Cal Lee", second))
                cal.SetPreferredParents(second);
            Assert.Equal(tom, ann.Spouse);
            // The preferred relationship sorts first in GetSortedRelationships.
            Assert.Equal(second, ((FtmPerson)ann).GetSortedRelationships().First());
            Assert.Equal(tom, cal.Father);

            using (RelationshipCommandCreator.Create<CommandSetRelationshipOrder>((int)ann.ID, "Ann Lee"))
            {
                // Swapping Order values inside one command puts Dee before Cal and makes the
                // change one undo step.
                var children = union.GetChildren(true);
                children[0].Order = 2;
                children[1].Order = 1;
            }
            Assert.Equal(new[] { dee, cal }, union.GetChildren(true).Select(c => c.Person));

            // Parents the child is not linked to are refused while it has preferred ones.
            Assert.Throws<ArgumentOutOfRangeException>(() => cal.SetPreferredParents(Dm.Relationships.Create(new RelationshipData())));

            Commands.Undo();
            Assert.Equal(new[] { cal, dee }, union.GetChildren(true).Select(c => c.Person));
            Commands.Redo();
            // Clears every child's Order to 0. The undo counts that follow show it adds no step:
            // the next undo reverses the child order.
            Dm.ClearChildOrdering();
            Assert.All(union.GetChildren(true), c => Assert.Equal(0, c.Order));

            Commands.Undo();
            // Undoing the preferred parents and then the preferred spouse restores Bob in both
            // roles.
            Commands.Undo();
            Assert.Equal(bob, cal.Father);
            Commands.Undo();
            Assert.Equal(bob, ann.Spouse);
        }

        [Fact]
        public void EditPersonChangesNameSexAndSurnamesAndUndoRestoresThem()
        {
            var ann = Add("Ann /Lee/", Sex.Female);
            Assert.Equal(new[] { "Lee" }, Surnames());

            using (PersonCommandCreator.Create<CommandEditPerson>("Ann Lee", (int)ann.ID))
            {
                ((FtmPerson)ann).Name = new PersonName("Anna /Fox/");
                ann.Sex = Sex.Male;
                ((FtmDynamicFilterManager)Dm.DynamicFilter).ChangeGender(ann);
            }

            Assert.Equal(("Anna Fox", Sex.Male), (ann.Name.ToString(), ann.Sex));
            // The surname list follows the rename, showing only Fox with Lee gone.
            Assert.Equal(new[] { "Fox" }, Surnames());
            Assert.Equal(Sex.Male, Dm.People.Get(ann.ID).Sex);

            // One undo reverses the name, the sex and the surname list together.
            Commands.Undo();
            Assert.Equal(("Ann Lee", Sex.Female), (ann.Name.ToString(), ann.Sex));
            Assert.Equal(new[] { "Lee" }, Surnames());
        }

        [Fact]
        public void AddChildAndAddRelationshipPlaceThePersonBySex()
        {
            var eve = Add("Eve /Ng/", Sex.Female);
            var kit = Add("Kit /Ng/", Sex.Unknown);
            var tom = Add("Tom /Fox/", Sex.Male);

            // Without a preferred union a single-parent one is made, the mother in Secondary.
            eve.AddChild(kit);
            Assert.Equal(("-", "Eve Ng"), (Names(kit.Father), Names(kit.Mother)));
            Assert.Null(eve.Spouse);

            // "E" with a male partner puts Tom in Primary and Eve in Secondary.
            var union = eve.AddRelationship("E", tom);
            Assert.Equal((tom, eve), (union.Primary, union.Secondary));
            // Once Tom is set as Eve's spouse, Kit's father reads as Tom, while Eve still has two
            // relationships.
            eve.Spouse = tom;
            Assert.Equal(tom, kit.Father);
            Assert.Equal(2, eve.GetRelationships(false).Count);
        }

        [Fact]
        public void DeletePersonDetachesTheFamilyMovesHomeAndCurrentAndUndoBringsAllBack()
        {
            var (ann, bob, cal, _, union) = Family();
            Dm.SetHomePerson(ann.ID);
            Dm.SetCurrentPerson(ann.ID);

            PersonData deleted;
            using (PersonCommandCreator.Create<CommandDeletePerson>("Ann Lee", (int)ann.ID))
                deleted = Dm.DeletePerson(ann);

            Assert.Equal("Ann Lee", deleted.Name.ToString());
            Assert.Null(Dm.People.Get(ann.ID));
            Assert.Equal(3, Dm.People.Count);
            // Home and current move from Ann to her spouse Bob, and the cached home name and sex
            // move with them.
            Assert.Equal((bob.ID, bob.ID), (Dm.HomePerson, Dm.CurrentPerson));
            Assert.Equal(("Bob /Lee/", Sex.Male), (Dm.HomePersonName, Dm.HomePersonSex));
            // Cal keeps his father but his mother slot is now empty.
            Assert.Equal(("Bob Lee", "-"), (Names(cal.Father), Names(cal.Mother)));

            Commands.Undo();
            var back = Dm.People.Get(ann.ID);
            Assert.Equal("Ann Lee", back.Name.ToString());
            Assert.Equal((ann.ID, ann.ID), (Dm.HomePerson, Dm.CurrentPerson));
            // Undo restores Ann, her home and current roles, her preferred union and her place as
            // Cal's mother.
            Assert.Equal((bob, union), (back.Spouse, back.GetPreferredRelationship()));
            Assert.Equal(back, cal.Mother);
        }

        [Fact]
        public void DeletingManyPeopleIsOneStepThatCancelOrUndoReverses()
        {
            var ann = Add("Ann /Lee/", Sex.Female);
            var bob = Add("Bob /Lee/", Sex.Male);
            Add("Cal /Lee/", Sex.Male);

            // Created without a name or id; each deletion is reported through OnPersonDeleted
            // instead.
            using (var cmd = PersonCommandCreator.Create<CommandDeletePerson>())
            {
                Dm.DeletePerson(ann);
                cmd.OnPersonDeleted("Ann Lee", (int)ann.ID);
                // Cancelling restores Ann, so all three people remain.
                cmd.CancelCommand();
            }
            Assert.Equal(3, Dm.People.Count);

            using (var cmd = PersonCommandCreator.Create<CommandDeletePerson>())
            {
                // Ann is fetched by id after the cancel, and the name is read before each delete
                // so it can be passed to OnPersonDeleted.
                foreach (var person in new[] { Dm.People.Get(ann.ID), bob })
                {
                    string name = person.Name.ToString();
                    Dm.DeletePerson(person);
                    cmd.OnPersonDeleted(name, (int)person.ID);
                }
                // DeletedCount counts the OnPersonDeleted calls, two here.
                Assert.Equal(2, cmd.DeletedCount);
            }
            Assert.Equal(1, Dm.People.Count);

            // One undo brings both deleted people back.
            Commands.Undo();
            Assert.Equal(3, Dm.People.Count);
        }

        [Fact]
        public void BookmarksAreAddedListedAndRemovedAndUndoReversesThem()
        {
            var ann = Add("Ann /Lee/", Sex.Female);
            var bob = Add("Bob /Lee/", Sex.Male);
            Assert.Empty(Dm.BookmarkedPeople);

            using (BookmarkCommandCreator.Create<CommandAddBookmark>((int)ann.ID, "Ann Lee"))
                Dm.AddBookmark(ann.ID);
            using (BookmarkCommandCreator.Create<CommandAddBookmark>((int)bob.ID, "Bob Lee"))
                Dm.AddBookmark(bob.ID);
            // Compared in id order, since the order of BookmarkedPeople is not the point here.
            Assert.Equal(new[] { ann.ID, bob.ID }, Dm.BookmarkedPeople.OrderBy(id => (int)id));
            Assert.True(Dm.DoesPersonHaveABookmark((int)ann.ID));

            using (BookmarkCommandCreator.Create<CommandRemoveBookmark>((int)ann.ID, "Ann Lee"))
                Dm.RemoveBookmark(ann.ID);
            Assert.False(Dm.DoesPersonHaveABookmark((int)ann.ID));
            Assert.Equal(new[] { bob.ID }, Dm.BookmarkedPeople);

            // The first undo restores Ann's bookmark, and the next two remove both bookmarks.
            Commands.Undo();
            Assert.True(Dm.DoesPersonHaveABookmark((int)ann.ID));
            Commands.Undo();
            Commands.Undo();
            Assert.Empty(Dm.BookmarkedPeople);
        }

        [Fact]
        public async Task PeopleAreFoundSearchedAndSortedByNameAndBirth()
        {
            var (ann, bob, cal, dee, _) = Family();
            var tom = Add("Tom /Fox/", Sex.Male);
            // The births and the also-known-as name are added straight through Facts.Create, with
            // no command.
            ann.Facts.Create(_tree.FactData(FactTypeID.Birth, "1900"));
            bob.Facts.Create(_tree.FactData(FactTypeID.Birth, "12 Mar 1890"));
            tom.Facts.Create(_tree.FactData(FactTypeID.AlsoKnownAs, null, text: "Tommy /Fox/"));
            var people = (FtmPersonManager)Dm.People;

            Assert.Equal(5, people.Count);
            Assert.Equal(5, people.GetAll().Count);
            Assert.Equal(tom, people.Find(p => p.Name.ToString() == "Tom Fox"));
            Assert.Equal(new[] { bob, cal, tom }, people.FindAll(p => p.Sex == Sex.Male).OrderBy(p => (int)p.ID));
            // Skips one match and leaves out Bob.
            Assert.Equal(new[] { cal, dee }, people.Search("lee", 1, 2, new[] { bob.ID }));

            var byName = await people.GetSorted();
            // Sorted by surname then given name: Fox before Lee.
            Assert.Equal(new[] { tom, ann, bob, cal, dee }, Enumerable.Range(0, byName.Count).Select(i => byName[i]));
            // "Lee, C" finds Cal at index 3 of the sorted list.
            Assert.Equal(3, byName.FindFirstIndexAmongName("Lee, C", true));
            // Starting at index 1 gives 2 (Bob), not 1, even though Ann at index 1 also matches
            // "lee".
            Assert.Equal(2, byName.FindNextIndexAmongName("lee", 1, true));
            Assert.Equal(-1, byName.FindFirstIndexAmongName("Zed"));
            // The name search also finds Tom through his also-known-as name "Tommy".
            Assert.Equal(new long[] { (int)tom.ID }, await byName.FindAllPersonIdsWhereNamesContains("tommy"));

            var byBirth = await people.GetSortedBySortOrder(FtmPersonSortOrder.BirthDate, FtmPersonSortOrder.FullName, PersonFormatInfo.Default);
            // Only Bob and Ann have births; 1890 sorts before 1900, so Bob comes first.
            Assert.Equal(new[] { bob, ann }, Enumerable.Range(0, 2).Select(i => byBirth[i]));
            Assert.Equal(new[] { 1890, 1900 }, people.GetAllSortedBirthDateYears());

            // Tom has an also-known-as name: a second row in that list.
            Assert.True(((IDataService)Dm).PersonHasAKA(tom.ID));
            Assert.Equal(new[] { tom.ID }, ((IDataService)Dm).PeopleWithAKA);
            // Tom's also-known-as name adds a sixth row to the five people.
            Assert.Equal(6, (await people.GetSortedWithAKAEntitiesBySortOrder(FtmPersonSortOrder.FullName, FtmPersonSortOrder.BirthDate, PersonFormatInfo.Default)).Count);

            // Cal's next of kin is his father; Tom has no relatives, so his is the home person.
            Dm.SetHomePerson(ann.ID);
            Assert.Equal((bob.ID, ann.ID), (people.FindNextOfKin(cal.ID), people.FindNextOfKin(tom.ID)));
        }
    }
}
