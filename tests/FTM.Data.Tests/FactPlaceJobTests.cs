/*
 * Runs fact, fact type and place jobs on a new tree the way the program does. Each step opens the
 * matching command from a creator and hands it the data. The change is then applied through
 * BusinessRules, DataManager or the fact and place objects, and the command is closed, making the
 * step one undo entry. Tests check the rendered description, the resulting facts and places, and
 * what Undo, Redo or a reopen brings back. Places are compared as "name#id" strings, so each
 * expected string also fixes which place row a fact points to and which rows exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Fact;
using FTM.Data.Commands.FactType;
using FTM.Data.Commands.Places;
using FTM.Data.Commands.Places.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.FBC;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>
    /// Facts, fact types and places as the program runs them: through DataManager, the
    /// command creators, BusinessRules, PlaceExtensions and the Ftm* classes, on a new tree.
    /// </summary>
    [Collection("CommandManager")]
    public class FactPlaceJobTests : TreeTestBase
    {
        /// <summary>Adds a fact as the program does it: one undo step per fact.</summary>
        private IFact AddFact(IFactContainer owner, FactTypeID type, string date, string place, string text = null)
        {
            // The command gets the fact data before the fact exists and is then told the owner.
            // The fact is created inside the command, and disposing it closes the step.
            var data = _tree.FactData(type, date, place, text);
            using (var cmd = FactCommandCreator.Create<CommandCreateFact>(data))
            {
                // Relationship owners use the other Update overload; any other container type
                // fails the cast.
                if (owner is IPerson person) cmd.Update(person); else cmd.Update((IRelationship)owner);
                return BusinessRules.Facts.CreateFact(owner, data);
            }
        }

        /// <summary>
        /// Each call adds a new custom person fact type with a linked person and the given label.
        /// </summary>
        private IFactType CustomType(string label) =>
            Dm.FactTypes.Create(FactTypeInfo.Custom | FactTypeInfo.PersonFact | FactTypeInfo.LinkedPerson, label);

        /// <summary>The places of the tree: "name#id", by id.</summary>
        private string Places() => string.Join(",", Dm.Places.GetAll().OrderBy(p => (int)p.ID).Select(p => p.Name + "#" + (int)p.ID));

        /// <summary>
        /// A fact without a place shows as "-".
        /// </summary>
        private static string PlaceOf(IFact fact) => fact.Place == null ? "-" : fact.Place.Name + "#" + (int)fact.Place.ID;

        /// <summary>
        /// The texts are sorted so the result does not depend on the order the facts come back in.
        /// </summary>
        private static string Texts(IEnumerable<IFact> facts) => string.Join(",", facts.Select(f => f.ToString()).OrderBy(s => s));

        // ---- facts

        [Fact]
        public void CreateFactStoresDateAndPlaceAndUndoRemovesBoth()
        {
            var ann = _tree.Person("Ann /Lee/");
            var data = _tree.FactData(CoreFactTypeId.Birth, "1 Jan 1900", "Leeds, England");
            IFact birth;
            using (var cmd = FactCommandCreator.Create<CommandCreateFact>(data))
            {
                cmd.Update(ann);
                birth = BusinessRules.Facts.CreateFact(ann, data);
                // The description can already be read while the command is still open.
                Assert.Equal("Birth added", Render(((CommandBoundary)cmd).Description));
            }

            // The place text becomes a place row, which Find locates again by the same name.
            Assert.Equal("Birth: 1 Jan 1900, Leeds, England", birth.ToString());
            Assert.Same(ann, ((IOwned)birth).Owner);
            Assert.Equal(birth.Place.ID, Dm.Places.Find(new PlaceName("Leeds, England")).ID);

            // Undo removes the fact and also the place it created, leaving the tree with no
            // places.
            Commands.Undo();
            Assert.Null(ann.Facts.GetPreferred((FactTypeID)CoreFactTypeId.Birth));
            Assert.Equal(0, Dm.Places.Count);
            Commands.Redo();
            // After Redo and a reopen, the fact is read from the reopened tree by the person's id,
            // so its date and place were written to the file.
            _tree.Reopen();
            birth = Dm.People.Get(ann.ID).Facts.GetPreferred((FactTypeID)CoreFactTypeId.Birth);
            Assert.Equal("Birth: 1 Jan 1900, Leeds, England", birth.ToString());
        }

        [Fact]
        public void FamilyFactGoesToThePreferredRelationshipOrToANewOne()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            var union = _tree.Marry(ann, bob);
            // A marriage added to a person goes onto that person's preferred relationship, so Bob
            // sees the same fact as his preferred marriage.
            var marriage = AddFact(ann, CoreFactTypeId.Marriage, "1925", null);
            Assert.Equal(union.ID, ((IRelationship)((IOwned)marriage).Owner).ID);
            Assert.Equal(marriage.ID, bob.Facts.GetPreferred((FactTypeID)CoreFactTypeId.Marriage).ID);

            var cal = _tree.Person("Cal /Roe/", Sex.Male);
            // Cal has no relationship, so adding the marriage creates one and makes it his
            // preferred one.
            var single = AddFact(cal, CoreFactTypeId.Marriage, "1930", null);
            var made = cal.GetPreferredRelationship();
            Assert.NotNull(made);
            Assert.Equal(made.ID, ((IRelationship)((IOwned)single).Owner).ID);

            // Undoing the fact step also removes the relationship it made.
            Commands.Undo();
            Assert.Null(cal.GetPreferredRelationship());
        }

        [Fact]
        public void EditFactWritesOnlyTheMaskedMemberAndClearingIsADelete()
        {
            var ann = _tree.Person("Ann /Lee/");
            var birth = AddFact(ann, CoreFactTypeId.Birth, "1 Jan 1900", null, "at home");
            using (var cmd = FactCommandCreator.Create<CommandEditFact>(birth))
            {
                // The data also carries a text, but the mask names only Date, so "at home" is
                // kept.
                var data = new FactData { Date = Date.Parse("2 Feb 1901"), Text = new Text("ignored") };
                cmd.Update(data, FactMember.Date);
                BusinessRules.Facts.EditFact(birth, data, FactMember.Date, Dm);
                Assert.Equal("Ann Lee", Render(cmd.Title));
                Assert.Equal("Birth date changed to 2 Feb 1901", Render(cmd.Description));
            }
            Assert.Equal("2 Feb 1901", birth.Date.ToString());
            Assert.Equal("at home", birth.Text);

            using (var cmd = FactCommandCreator.Create<CommandEditFact>(birth))
            {
                var data = new FactData();
                // An empty FactData with Date and Text both masked clears both: the date becomes
                // null and the text empty.
                cmd.Update(data, FactMember.Date | FactMember.Text);
                BusinessRules.Facts.EditFact(birth, data, FactMember.Date | FactMember.Text, Dm);
                Assert.Equal("Birth edited", Render(cmd.Description));
            }
            Assert.Null(birth.Date);
            Assert.Equal("", birth.Text);
            using (var cmd = FactCommandCreator.Create<CommandEditFact>(birth))
            {
                // Giving only an empty text is reported as an edit, not as a delete.
                cmd.Update(new FactData { Text = new Text("") }, FactMember.Text);
                Assert.Equal(CommandOperationType.Edit, cmd.OperationType);
            }

            // One Undo restores both the date and the text cleared by the second edit.
            Commands.Undo();
            Assert.Equal("2 Feb 1901 at home", birth.Date + " " + birth.Text);
            using (var cmd = FactCommandCreator.Create<CommandEditFact>(birth))
            {
                // A null FactData with the date masked, on a fact that has a date, is described as
                // removing the date and counts as a delete.
                cmd.Update(null, FactMember.Date);
                Assert.Equal("Birth date removed", Render(cmd.Description));
                Assert.Equal(CommandOperationType.Delete, cmd.OperationType);
            }
            // This Undo goes back past the first edit; reading through Dm.Facts.Get shows the date
            // the fact was created with.
            Commands.Undo();
            Assert.Equal("1 Jan 1900", Dm.Facts.Get(birth.ID).Date.ToString());
        }

        [Fact]
        public void EditNameAndSexFactsChangeThePerson()
        {
            var ann = _tree.Person("Ann /Lee/");
            var name = ann.Facts.GetPreferred((FactTypeID)CoreFactTypeId.Name);
            using (var cmd = FactCommandCreator.Create<CommandEditNameFact>(name))
            {
                var newName = new PersonName("Anne", "Smith", null);
                // The name command takes the new name for its description, while the fact edit
                // carries the same name as text.
                cmd.Update(newName);
                BusinessRules.Facts.EditFact(name, new FactData { Text = new Text(newName.Text) }, FactMember.Text, Dm);
                Assert.Equal("Name changed from Ann Lee to Anne Smith", Render(cmd.Description));
            }
            var sex = ann.Facts.GetPreferred((FactTypeID)CoreFactTypeId.Sex);
            using (var cmd = FactCommandCreator.Create<CommandEditSexFact>(sex))
            {
                cmd.Update(Sex.Male);
                // The sex fact stores the enum as its number text. Editing it changes ann.Sex,
                // just as the name edit changes ann.Name.
                BusinessRules.Facts.EditFact(sex, new FactData { Text = new Text(((int)Sex.Male).ToString("D")) }, FactMember.Text, Dm);
                Assert.Equal("Sex changed from Female to Male", Render(cmd.Description));
            }
            Assert.Equal("Anne Smith", ann.Name.ToString());
            Assert.Equal(Sex.Male, ann.Sex);

            // Two undos, one per command, reverse the sex change and then the name change.
            Commands.Undo();
            Commands.Undo();
            Assert.Equal("Ann Lee", ann.Name.ToString());
            Assert.Equal(Sex.Female, ann.Sex);
        }

        /// <summary>
        /// Runs one place edit as its own step. A null name clears the place, and changeAll is
        /// passed on to decide whether every fact sharing the place follows.
        /// </summary>
        private void EditPlace(IFact fact, string name, bool changeAll)
        {
            using (var cmd = FactCommandCreator.Create<CommandEditFactPlace>(fact))
            {
                var placeName = name == null ? null : new PlaceName(name);
                cmd.Update(placeName);
                BusinessRules.Facts.EditFactPlace(fact, placeName, Dm.Places, changeAll);
            }
        }

        [Fact]
        public void EditFactPlaceFollowsTheSharedPlaceRules()
        {
            var ann = _tree.Person("Ann /Lee/");
            var birth = AddFact(ann, CoreFactTypeId.Birth, "1900", "Leeds");
            var death = AddFact(ann, CoreFactTypeId.Death, "1950", "Leeds");
            // Leeds becomes place 1, shared by birth and death, and the burial starts without a
            // place.
            var burial = AddFact(ann, 5, "1950", null);

            EditPlace(burial, "York", false);                // no place, new name: created
            Assert.Equal("York#2", PlaceOf(burial));
            EditPlace(burial, "York", false);                // only user, its own name again: the place stays
            Assert.Equal("Leeds#1,York#2", Places());
            EditPlace(burial, "Leeds", false);               // only user, name exists: relinked, York deleted
            Assert.Equal("Leeds#1", PlaceOf(burial));
            Assert.Equal("Leeds#1", Places());
            Dm.Places.Get(birth.Place.ID).DisplayName = "Lds";
            EditPlace(death, "Hull", false);                 // shared, new name: a new place (same short name) for this fact only
            Assert.Equal("Leeds#1 Hull#3 Lds", PlaceOf(birth) + " " + PlaceOf(death) + " " + death.Place.DisplayName);
            EditPlace(death, "Hull, Yorkshire", false);      // only user, new name: a new place, the old one deleted
            Assert.Equal("Leeds#1,Hull, Yorkshire#4", Places());
            EditPlace(death, null, false);                   // only user, cleared: the place goes too
            Assert.Equal("- Leeds#1", PlaceOf(death) + " " + Places());

            EditPlace(birth, "Bradford", true);              // change all, new name: the shared place is renamed
            Assert.Equal("Bradford#1 Bradford#1", PlaceOf(birth) + " " + PlaceOf(burial));
            // The new York gets id 5 because ids 2 to 4 were already used and are not reused. It
            // lets "change all" meet a name that already exists.
            AddFact(ann, 6, "1950", "York");
            EditPlace(birth, "York", true);                  // change all, name exists: every fact relinked, old place deleted
            Assert.Equal("York#5 York#5 York#5", PlaceOf(birth) + " " + PlaceOf(burial) + " " + Places());
            EditPlace(burial, "", true);                     // change all, cleared: every fact loses the place, which is deleted
            // Places() is empty, so the string ends in a blank after the two dashes.
            Assert.Equal("- - ", PlaceOf(birth) + " " + PlaceOf(burial) + " " + Places());

            // Three undos reverse the clearing, the relink to York and the added York fact,
            // leaving the Bradford rename. Death is still without a place from its earlier
            // clearing.
            Commands.Undo();
            Commands.Undo();
            Commands.Undo();
            Assert.Equal("Bradford#1 Bradford#1 -", PlaceOf(birth) + " " + PlaceOf(burial) + " " + PlaceOf(death));
        }

        [Fact]
        public void MovePlaceToDescriptionAppendsToOneOrEveryFactOfThePlace()
        {
            var ann = _tree.Person("Ann /Lee/");
            var visit = CustomType("Visit");
            // Both visits share Paris; only the first already has a description.
            var first = AddFact(ann, visit.ID, "1920", "Paris", "museum");
            var second = AddFact(ann, visit.ID, "1921", "Paris");
            using (var cmd = FactCommandCreator.Create<CommandMovePlaceToDescription>(first))
            {
                cmd.Update("Louvre");
                // With false, only this fact changes: "Louvre" is appended to "museum" after a
                // slash, and the second fact stays empty.
                BusinessRules.Facts.MovePlaceToDescription(false, "Louvre", first, Dm);
                Assert.Equal("Place moved to description: Louvre", Render(cmd.Description));
            }
            Assert.Equal("museum/Louvre|", first.Text + "|" + second.Text);
            // Moving turns on the Description flag of the fact type, and the fact keeps its place.
            Assert.True((visit.Info & FactTypeInfo.Description) != 0);
            Assert.Equal("Paris", first.Place.ToString());

            Commands.Undo();
            Assert.Equal("museum", first.Text);
            // Undo also clears that flag on the stored fact type.
            Assert.Equal(FactTypeInfo.None, Dm.FactTypes.Get(visit.ID).Info & FactTypeInfo.Description);

            // With true, every fact of the place gets the text. The creator is given the count 2
            // for the plural description.
            using (var cmd = PlacesCommandCreator.Create(first.Place, "Louvre", 2))
            {
                BusinessRules.Facts.MovePlaceToDescription(true, "Louvre", first, Dm);
                Assert.Equal("Description \"Louvre\" added to 2 facts", Render(cmd.Description));
            }
            // A fact with no text gets the name alone, without a slash.
            Assert.Equal("museum/Louvre|Louvre", first.Text + "|" + second.Text);
        }

        [Fact]
        public void DeleteFactTakesAnOrphanPlaceAlongButKeepsASharedOne()
        {
            var ann = _tree.Person("Ann /Lee/");
            var birth = AddFact(ann, CoreFactTypeId.Birth, "1900", "Leeds");
            AddFact(ann, 5, "1950", "Leeds");
            var death = AddFact(ann, CoreFactTypeId.Death, "1950", "York");
            using (var cmd = FactCommandCreator.Create<CommandDeleteFact>(death))
            {
                // DeleteFact returns the removed fact's data, including the place name.
                var data = BusinessRules.Facts.DeleteFact(death, Dm);
                Assert.Equal("1950 York", data.Date + " " + data.Place);
                Assert.Equal("Death deleted", Render(cmd.Description));
            }
            using (FactCommandCreator.Create<CommandDeleteFact>(birth))
                BusinessRules.Facts.DeleteFact(birth, Dm);
            // York was used only by the death fact and went with it. Leeds stays because the
            // burial still uses it after the birth is deleted.
            Assert.Equal("Leeds#1", Places());
            // A new person always lists a name fact and a female sex fact alongside the added
            // ones.
            Assert.Equal("Ann Lee,Burial: 1950, Leeds,Sex: Female", Texts(ann.Facts.GetAll()));

            Commands.Undo();
            Commands.Undo();
            // Two undos bring back both deletions, and York returns under its old id 2.
            Assert.Equal("Leeds#1,York#2", Places());
            death = ann.Facts.GetPreferred((FactTypeID)CoreFactTypeId.Death);
            Assert.Equal("1950 York#2", death.Date + " " + PlaceOf(death));
        }

        [Fact]
        public void MoveFactBetweenOwnersAndUndoMovesItBack()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            var cat = _tree.Person("Cat /Roe/");
            var burial = AddFact(ann, 5, "1950", null);
            using (var cmd = FactCommandCreator.Create<CommandMoveFact>(burial))
            {
                // The command takes the target owner before the move, so its description names
                // both owners.
                cmd.Update((IFactContainer)bob);
                BusinessRules.Facts.MoveFact(burial, ann, bob);
                Assert.Equal("Burial moved from Ann Lee to Bob Lee", Render(cmd.Description));
            }
            Assert.Equal("Bob Lee", ((IOwned)burial).Owner.ToString());
            Assert.Empty(ann.Facts.FindAll((FactTypeID)5));

            var first = _tree.Marry(ann, bob);
            var second = _tree.Marry(cat, bob);
            var marriage = AddFact(first, CoreFactTypeId.Marriage, "1925", null);
            using (var cmd = FactCommandCreator.Create<CommandMoveFact>(marriage))
            {
                cmd.Update((IFactContainer)second);
                BusinessRules.Facts.MoveFact(marriage, first, second);
                // A relationship renders as both partners' names joined by "and".
                Assert.Equal("Marriage moved from Bob Lee and Ann Lee to Bob Lee and Cat Roe", Render(cmd.Description));
            }
            // The marriage leaves the first relationship and joins the second.
            Assert.Equal("0 1", first.Facts.Count + " " + second.Facts.Count);

            Commands.Undo();
            Assert.Equal("1 0", first.Facts.Count + " " + second.Facts.Count);
            // The next undo removes the added marriage fact, and the last one moves the burial
            // back to Ann with its id unchanged.
            Commands.Undo();
            Commands.Undo();
            Assert.Equal(burial.ID, ann.Facts.GetPreferred((FactTypeID)5).ID);
        }

        [Fact]
        public void PrivacyPreferredAndBulkChangeAreUndone()
        {
            var ann = _tree.Person("Ann /Lee/");
            var first = AddFact(ann, CoreFactTypeId.Birth, "1900", null);
            var second = AddFact(ann, CoreFactTypeId.Birth, "1899", null);
            using (var cmd = FactCommandCreator.Create<CommandSetFactPrivacy>(first))
            {
                // Setting the property while the command is open is enough to record the change.
                first.IsPrivate = true;
                Assert.Equal("Birth privacy changed", Render(cmd.Description));
            }
            using (var cmd = FactCommandCreator.Create<CommandSetPreferredFact>(second))
            {
                ann.Facts.SetPreferred(second.Type.ID, second);
                Assert.Equal("Birth set as preferred", Render(cmd.Description));
            }
            // Only one birth is preferred at a time: setting the second clears the first's flag.
            Assert.Equal("True False True", first.IsPrivate + " " + first.IsPreferred + " " + second.IsPreferred);
            Assert.Same(second, ann.Facts.GetPreferred((FactTypeID)CoreFactTypeId.Birth));
            // CommandChangeFacts takes the fact count up front, and both edits inside it form one
            // undo step.
            using (var cmd = FactCommandCreator.Create<CommandChangeFacts>(2))
            {
                foreach (var fact in new[] { first, second })
                    BusinessRules.Facts.EditFact(fact, new FactData { Text = new Text("twin") }, FactMember.Text, Dm);
                Assert.Equal("2 facts changed", Render(((CommandBoundary)cmd).Description));
            }
            Assert.Equal("twin twin", first.Text + " " + second.Text);

            Commands.Undo();
            // Both texts go back to empty, so the string is a single space.
            Assert.Equal(" ", first.Text + " " + second.Text);
            Commands.Undo();
            Assert.Same(first, ann.Facts.GetPreferred((FactTypeID)CoreFactTypeId.Birth));
            Commands.Undo();
            Assert.False(first.IsPrivate);
        }

        [Fact]
        public void CustomFactTypeIsCreatedEditedUsedAndDeleted()
        {
            var ann = _tree.Person("Ann /Lee/");
            IFactType hobby;
            using (var cmd = CustomFactTypeCommandCreator.Create<CommandCreateCustomFactType>())
            {
                hobby = CustomType("Hobby");
                // The new type's id and label are passed once the type exists.
                cmd.UpdateCommand((int)hobby.ID, hobby.Label);
                Assert.Equal("Fact type Hobby created", Render(((CommandBoundary)cmd).Description));
            }
            Assert.Equal(new[] { "Hobby" }, Dm.FactTypes.FindAll(FactTypeInfo.Custom).Select(t => t.Label));
            using (var cmd = CustomFactTypeCommandCreator.Create<CommandEditFactType>())
            {
                hobby.Label = "Pastime";
                cmd.UpdateCommand((int)hobby.ID, hobby.Label);
            }
            var chess = AddFact(ann, hobby.ID, null, null, "chess");
            Assert.Equal("Pastime: chess", chess.ToString());

            var sport = CustomType("Sport");
            // ChangeFactType moves the fact to another type. The core Name fact cannot be retyped
            // and throws NotSupportedException.
            Dm.ChangeFactType(chess, sport);
            Assert.Equal("Sport: chess", ann.Facts.FindAll(sport.ID).Single().ToString());
            Assert.Empty(ann.Facts.FindAll(hobby.ID));
            Assert.Throws<NotSupportedException>(() => Dm.ChangeFactType(ann.Facts.GetPreferred((FactTypeID)CoreFactTypeId.Name), sport));

            // The delete command gets the id and label before deletion, and the description shows
            // "Pastime" because that is the label after the edit.
            using (var cmd = CustomFactTypeCommandCreator.Create<CommandDeleteCustomFactType>((int)hobby.ID, hobby.Label))
            {
                Dm.FactTypes.Delete(hobby);
                Assert.Equal("Fact type Pastime deleted", Render(((CommandBoundary)cmd).Description));
            }
            Assert.Null(Dm.FactTypes.Get(hobby.ID));
            // Undo brings the type back under the same id.
            Commands.Undo();
            Assert.Equal("Pastime", Dm.FactTypes.Get(hobby.ID).Label);
        }

        [Fact]
        public void FbcFactIsMadeOnceOnTheCurrentPersonThenEdited()
        {
            var ann = _tree.Person("Ann /Lee/");
            Dm.CurrentPerson = ann.ID;
            // The first call makes a Biography fact on the current person and the second updates
            // the same fact. Only one custom fact type is created for it.
            var made = Dm.AddOrUpdateFBCFact(FBCFactTypes.Biography, "rtf one");
            var edited = Dm.AddOrUpdateFBCFact(FBCFactTypes.Biography, "rtf two");

            Assert.Equal(made.ID, edited.ID);
            Assert.Equal("rtf two", made.Text);
            Assert.Equal(ann.ID, ((IPerson)((IOwned)made).Owner).ID);
            Assert.Single(Dm.FactTypes.FindAll(FactTypeInfo.Custom));
            // One Undo returns to the first text, so the update was a step of its own.
            Commands.Undo();
            Assert.Equal("rtf one", made.Text);
        }

        [Fact]
        public void FactLookupsFindByTypeAndCountDescriptions()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            var birth = AddFact(ann, CoreFactTypeId.Birth, "1900", null, "at home");
            AddFact(bob, CoreFactTypeId.Birth, "1901", null, "at home");
            AddFact(bob, 5, "1960", null, "churchyard");

            Assert.Equal(2, Dm.Facts.FindAll((FactTypeID)CoreFactTypeId.Birth).Count);
            Assert.Same(birth, Dm.Facts.Get(birth.ID));
            // Seven facts: a name and a sex fact for each of the two people, plus the three added.
            Assert.Equal(7, Dm.Facts.Count);
            // GetDescriptions lists each distinct text once, so "at home" appears once. The name
            // and sex texts are not listed.
            Assert.Equal("at home,churchyard", string.Join(",", Dm.Facts.GetDescriptions().OrderBy(d => d)));

            birth.Text = "at church";
            AddFact(ann, 5, "1970", null, "churchyard");
            // The changed text and a second "churchyard" give three distinct descriptions.
            Assert.Equal("at church,at home,churchyard", string.Join(",", Dm.Facts.GetDescriptions().OrderBy(d => d)));
            Assert.Throws<InvalidOperationException>(() => Dm.Facts.Create(new FactData()));
        }

        [Fact]
        public void PreparedFactBoxesAndTheUndocumentedFactsReportReadTheOwnersFacts()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            var birth = AddFact(ann, CoreFactTypeId.Birth, "1900", null);
            AddFact(ann, CoreFactTypeId.Birth, "1899", null);
            var death = AddFact(ann, CoreFactTypeId.Death, "1950", null);
            var union = _tree.Marry(ann, bob);
            var marriage = AddFact(union, CoreFactTypeId.Marriage, "1925", null);
            var manager = (IFtmFactPrepareManager)Dm.Facts;
            // People are keyed by id, and the box answers only for those ids.
            var people = new Dictionary<int, IPerson> { [(int)ann.ID] = ann, [(int)bob.ID] = bob };

            IFact prepared = null;
            // Preparing Birth and Death with both flags true gives Ann one fact of each, the
            // first-added 1900 birth rather than the 1899 one. Bob gets nothing, having neither.
            manager.PreparePeopleFactBox(people, new[] { CoreFactTypeId.Birth, CoreFactTypeId.Death }, true, true, box =>
            {
                Assert.Equal("Birth: 1900,Death: 1950", Texts(box.GetPreparedFactsForPerson((int)ann.ID)));
                Assert.Empty(box.GetPreparedFactsForPerson((int)bob.ID));
                prepared = box.GetPreparedFactForPerson((int)ann.ID, CoreFactTypeId.Death);
            });
            Assert.Same(death, prepared);
            // With no types and both flags false, all five of Ann's facts come back: name, sex,
            // two births and the death.
            manager.PreparePeopleFactBox(people, new int[0], false, false,
                box => Assert.Equal(5, box.GetPreparedFactsForPerson((int)ann.ID).Count));
            // The relationship box finds the marriage by the union's id.
            manager.PrepareRelationshipsFactBox(new[] { (int)union.ID }, new int[0], false, false,
                box => Assert.Equal(marriage.ID, box.GetPreparedFactForRelationship((int)union.ID, CoreFactTypeId.Marriage).ID));

            // Once the 1900 birth has a citation, the report lists Ann's name, death and sex
            // facts, and neither birth appears.
            birth.Citations.Create(new CitationData { CitationText = "parish register" });
            var report = ((IFtmFactManagerForReports)Dm.Facts).GetPersonFactsForUnDocumentedFactsReport(new[] { (int)ann.ID }, true);
            Assert.Equal("Ann Lee,Death: 1950,Sex: Female", Texts(report.Select(t => t.Item2)));
        }

        // ---- places

        [Fact]
        public void EditPlaceNameRenamesOrMergesIntoTheExistingPlace()
        {
            var ann = _tree.Person("Ann /Lee/");
            var birth = AddFact(ann, CoreFactTypeId.Birth, "1900", "Leeds");
            var death = AddFact(ann, CoreFactTypeId.Death, "1950", "York");
            using (var cmd = PlacesCommandCreator.Create<CommandEditPlace>(birth.Place))
            {
                // Renaming to an unused name keeps place 1 and changes its name, so "Leeds" no
                // longer finds anything.
                var result = birth.Place.EditName(new PlaceName("Leeds, England"), Dm);
                Assert.Equal("Leeds, England#1", result.Name + "#" + (int)result.ID);
                // The description keeps the old name, taken when the command was created.
                Assert.Equal("Place edited: Leeds", Render(((CommandBoundary)cmd).Description));
            }
            Assert.Null(Dm.Places.Find(new PlaceName("Leeds")));
            Assert.Equal("Leeds, England#1", PlaceOf(birth));

            // This creator takes the new name and the place id. Renaming York to an existing name
            // merges it into place 1, whose reference count becomes 2.
            using (PlacesCommandCreator.CreateCommandEditPlaceNameForManyLinkedObjects(new PlaceName("Leeds, England"), (int)death.Place.ID))
            {
                var result = death.Place.EditName(new PlaceName("Leeds, England"), Dm);
                Assert.Equal(1, (int)result.ID);
            }
            Assert.Equal("Leeds, England#1 Leeds, England#1", PlaceOf(birth) + " " + Places());
            Assert.Equal(2, Dm.Places.GetReferenceCount(birth.Place));

            // Two undos bring back both original places with their ids.
            Commands.Undo();
            Commands.Undo();
            Assert.Equal("Leeds#1,York#2", Places());
            Assert.Equal("York#2", PlaceOf(death));
        }

        [Fact]
        public void CombinePlacesMovesTheFactsAndDeletesTheSource()
        {
            var ann = _tree.Person("Ann /Lee/");
            var birth = AddFact(ann, CoreFactTypeId.Birth, "1900", "Leeds");
            var death = AddFact(ann, CoreFactTypeId.Death, "1950", "Leeds, England");
            var dest = death.Place;
            var src = birth.Place;
            using (var cmd = PlacesCommandCreator.Create<CommandCombinePlaces>(dest, src))
            {
                // ReplaceWith moves the source's facts to the destination and deletes the source,
                // leaving place 2 with two references.
                src.ReplaceWith(dest, Dm.Places);
                Assert.Equal("Place Leeds combined into Leeds, England", Render(((CommandBoundary)cmd).Description));
            }
            Assert.Equal("Leeds, England#2", Places());
            Assert.Equal(2, Dm.Places.GetReferenceCount(dest));

            Commands.Undo();
            // Undo restores Leeds under id 1 and points the birth back at it.
            Assert.Equal("Leeds#1 Leeds, England#2", PlaceOf(birth) + " " + PlaceOf(death));
        }

        [Fact]
        public void PlaceLocationShortNameAndDeleteAreUndone()
        {
            var ann = _tree.Person("Ann /Lee/");
            var birth = AddFact(ann, CoreFactTypeId.Birth, "1900", "York");
            var york = birth.Place;
            using (var cmd = PlacesCommandCreator.CreateCommandEditPlaceLocation(york))
            {
                // The location lives in the PlaceName: a name with coordinates sets latitude and
                // longitude, and Find by the bare name still returns this place.
                york.Name = new PlaceName("York") { Latitude = 53.96f, Longitude = -1.08f };
                Assert.Equal("Location changed: York", Render(cmd.Description));
            }
            using (PlacesCommandCreator.CreateCommandEditPlaceShortName(york))
                york.DisplayName = "Yk";
            Assert.Equal("53.96 -1.08 Yk", york.Latitude + " " + york.Longitude + " " + york.DisplayName);
            Assert.Equal(york.ID, Dm.Places.Find(new PlaceName("York")).ID);

            using (PlacesCommandCreator.Create<CommandDeletePlaceShortName>(york))
                york.DisplayName = null;
            using (var cmd = PlacesCommandCreator.Create<CommandDeletePlaceLocation>(york))
            {
                // Assigning a name without coordinates removes the location.
                york.Name = new PlaceName("York");
                Assert.Equal("Location removed: York", Render(((CommandBoundary)cmd).Description));
            }
            // Latitude and display name both print empty, so only the separating space remains.
            Assert.Equal(" ", york.Latitude + " " + york.DisplayName);
            using (var cmd = PlacesCommandCreator.Create<CommandDeletePlace>(york))
            {
                // Each fact using the place is unlinked before the place is deleted.
                foreach (IFact fact in Dm.Places.GetReferences(york))
                    fact.Place = null;
                Dm.Places.Delete(york);
                Assert.Equal("Place deleted: York", Render(((CommandBoundary)cmd).Description));
            }
            Assert.Equal("-", PlaceOf(birth) + Places());

            // Undoing the delete relinks the birth to York with its old id. The two further undos
            // bring back the location and the short name.
            Commands.Undo();
            Assert.Equal("York#1", PlaceOf(birth));
            Commands.Undo();
            Commands.Undo();
            york = birth.Place;
            Assert.Equal("53.96 Yk", york.Latitude + " " + york.DisplayName);
        }

        [Fact]
        public void ResolvePlacesRenamesThemInOneCountedStep()
        {
            var ann = _tree.Person("Ann /Lee/");
            AddFact(ann, CoreFactTypeId.Birth, "1900", "Leeds");
            AddFact(ann, CoreFactTypeId.Death, "1950", "York");
            // The resolve command stays open across the loop, and each PlaceResolved call adds to
            // its count. The description reads "Place resolved" after the first and "2 places
            // resolved" after both.
            var cmd = PlacesCommandCreator.Create<CommandResolvePlaces>();
            using ((IDisposable)cmd)
            {
                foreach (var place in Dm.Places.GetAll().ToList())
                {
                    var suggested = place.Name + ", England";
                    place.Name = new PlaceName(suggested);
                    cmd.PlaceResolved(suggested, place);
                    if ((int)place.ID == 1)
                        Assert.Equal("Place resolved", Render(((CommandBoundary)cmd).Description));
                }
                Assert.Equal("2 places resolved", Render(((CommandBoundary)cmd).Description));
                Assert.Equal("Places", Render(((CommandBoundary)cmd).Title));
            }
            Assert.Equal("Leeds, England#1,York, England#2", Places());

            // A single Undo reverses both renames.
            Commands.Undo();
            Assert.Equal("Leeds#1,York#2", Places());
        }

        [Fact]
        public async Task PlaceHierarchyAndLookups()
        {
            var ann = _tree.Person("Ann /Lee/");
            var bob = _tree.Person("Bob /Lee/", Sex.Male);
            var birth = AddFact(ann, CoreFactTypeId.Birth, "1900", "York");
            AddFact(ann, CoreFactTypeId.Death, "1950", "York");
            AddFact(_tree.Marry(ann, bob), CoreFactTypeId.Marriage, "1925", "Hull");
            // England with code 7 and "Leeds, England" with code -7 come out below as parent and
            // child.
            var england = Dm.Places.Create(new PlaceName("England") { Code = 7 });
            var leeds = Dm.Places.Create(new PlaceName("Leeds, England") { Code = -7 });
            var places = (FtmPlaceManager)Dm.Places;

            // Leeds is England's child, so the root places are England, Hull and York only.
            Assert.Equal("England,Hull,York", string.Join(",", places.GetRootPlaces().Select(p => p.ToString()).OrderBy(s => s)));
            Assert.Equal(leeds.ID, places.GetChildren(england).Single().ID);
            Assert.Equal(england.ID, places.GetParent(leeds).ID);
            Assert.True(places.HasChildren(england));
            // Find matches on the code as well as the name: England with code 8 is not found.
            Assert.Null(places.Find(new PlaceName("England") { Code = 8 }));
            Assert.Equal(leeds.ID, places.FindExact(new PlaceName("Leeds, England") { Code = -7 }).ID);

            // York is used by both the birth and the death, so it has two references.
            Assert.Equal(2, places.GetReferenceCount(birth.Place));
            Assert.Equal(2, places.GetReferences(birth.Place).Count);
            // Bob reaches Hull (place 2) only through the marriage, while Ann has York (1) and
            // Hull.
            Assert.Equal(new[] { 2 }, places.GetPlacesAssociatedWithPerson((int)bob.ID));
            Assert.Equal(new[] { 1, 2 }, places.GetPlacesAssociatedWithPerson((int)ann.ID));
            Assert.True(places.PersonHasAssociatedPlaces((int)bob.ID));
            // A new person with no facts at any place has no associated places.
            Assert.False(places.PersonHasAssociatedPlaces((int)_tree.Person("Cal /Roe/", Sex.Male).ID));
            // GetSortedByName is awaited and then indexed, giving all four places in name order.
            var sorted = await places.GetSortedByName();
            Assert.Equal("England,Hull,Leeds, England,York", string.Join(",", Enumerable.Range(0, sorted.Count).Select(i => sorted[i].ToString())));
            Assert.Equal("England,Hull,Leeds, England,York", string.Join(",", places.GetAllFullPlaceNames().Select(g => g.Key).OrderBy(s => s)));
            // CreatePlaceFromIPlace makes a copy that carries the same name and id.
            var copy = FtmPlaceManager.CreatePlaceFromIPlace(birth.Place);
            Assert.Equal("York 1", copy.Name + " " + (int)copy.ID);
        }
    }
}
