/*
 * Builds a small family tree through BusinessRules after forcing the kinship engine to load while
 * the tree is still empty. Every union and child therefore reaches the engine only as a live
 * update from the save events. Each test then asks the engine, through Dm.Kinship or DataManager,
 * for roles, apexes, degrees, paths and ancestor lists. Some tests also detach links, undo them,
 * reopen the file, or wrap edits in a kinship transaction, and then check that the engine follows.
 * The tests sit in the "CommandManager" xUnit collection, so they never run in parallel with the
 * other tests of that collection.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>
    /// The kinship engine as the program reaches it through DataManager, on a
    /// tree built through BusinessRules after the engine is loaded, so every link reaches it through
    /// the save events:
    /// Grandpa + Grandma: Father, Uncle. Father + Mother: Ego, Sister; Father + Stepmother (second
    /// marriage): HalfBrother. Uncle + Aunt: Cousin; Cousin (alone): CousinSon. Ego + Wife.
    /// </summary>
    [Collection("CommandManager")]
    public class KinshipTests : TreeTestBase
    {
        /// <summary>
        /// Cached from Dm.Kinship once. The reopen test builds a new DataManager, so it asks that
        /// manager's engine directly instead of using this field.
        /// </summary>
        private readonly IKinshipManager _kin;
        private readonly IPerson _grandpa, _grandma, _father, _mother, _stepmother, _ego, _sister, _halfBrother,
                                 _uncle, _aunt, _cousin, _cousinSon, _wife;
        private readonly IRelationship _grandparents, _firstMarriage, _secondMarriage, _egoMarriage;

        public KinshipTests()
        {
            _kin = Dm.Kinship;
            // Calling the engine before any person exists makes it build its graph now. Because of
            // this, every later link must arrive through the save events rather than through a
            // bulk load.
            Assert.Null(_kin.CalculateKinship(1, 2));   // loads the (empty) graph first

            _grandpa = Person("Grandpa", Sex.Male);
            _grandma = Person("Grandma", Sex.Female);
            _father = Person("Father", Sex.Male);
            _mother = Person("Mother", Sex.Female);
            _stepmother = Person("Stepmother", Sex.Female);
            _ego = Person("Ego", Sex.Male);
            _sister = Person("Sister", Sex.Female);
            _halfBrother = Person("HalfBrother", Sex.Male);
            _uncle = Person("Uncle", Sex.Male);
            _aunt = Person("Aunt", Sex.Female);
            _cousin = Person("Cousin", Sex.Female);
            _cousinSon = Person("CousinSon", Sex.Male);
            _wife = Person("Wife", Sex.Female);

            // The second AttachParent call is given the FamilyInfo returned by the first, so
            // Grandma joins Grandpa's union instead of starting a new one.
            FamilyInfo family = BusinessRules.Relationships.AttachParent(new FamilyInfo { FocusPerson = _father }, "F", _grandpa, Dm);
            family = BusinessRules.Relationships.AttachParent(family, "M", _grandma, Dm);
            _grandparents = family.Parents;
            // Uncle is attached to the same union as Father, which makes him Father's full
            // sibling.
            BusinessRules.Relationships.AttachChild(new FamilyInfo { Union = _grandparents }, _uncle, Dm);

            // Father has two unions. Ego and Sister share the first one, while HalfBrother has
            // only the second.
            _firstMarriage = Marry(_father, _mother, _ego, _sister);
            _secondMarriage = Marry(_father, _stepmother, _halfBrother);
            Marry(_uncle, _aunt, _cousin);
            // No union exists yet, so Cousin is the only parent of CousinSon. This single-parent
            // family still counts as one of the six marriages checked later.
            BusinessRules.Relationships.AttachChild(new FamilyInfo { FocusPerson = _cousin }, _cousinSon, Dm);
            _egoMarriage = Marry(_ego, _wife);
        }

        private IPerson Person(string given, Sex sex) => _tree.Person(given + " /Lee/", sex);

        /// <summary>
        /// Attaches the spouse, then feeds each returned FamilyInfo into the next AttachChild call
        /// so all children land in the same union, and returns that union.
        /// </summary>
        private IRelationship Marry(IPerson husband, IPerson wife, params IPerson[] children)
        {
            FamilyInfo family = BusinessRules.Relationships.AttachSpouse(new FamilyInfo { FocusPerson = husband }, wife, "E", Dm);
            foreach (IPerson child in children)
                family = BusinessRules.Relationships.AttachChild(family, child, Dm);
            return family.Union;
        }

        /// <summary>
        /// Returns null when the engine finds no kinship between Ego and the other person.
        /// </summary>
        private string Role(IPerson other) => _kin.CalculateKinship(_ego.ID, other.ID)?.Role;

        /// <summary>A person or relationship as "P:id" or "R:id", to compare apexes.</summary>
        private static string Key(object o) =>
            o is IPerson p ? "P:" + (int)p.ID : o is IRelationship r ? "R:" + (int)r.ID : "none";

        /// <summary>
        /// Given names are sorted so the assertions do not depend on the order in which the data
        /// manager returns people.
        /// </summary>
        private static string[] Names(System.Collections.Generic.IEnumerable<IPerson> people) =>
            people.Select(p => p.Name.GivenName).OrderBy(n => n).ToArray();

        [Fact]
        public void KinshipGivesRoleApexAndDegreesOfEachRelative()
        {
            // Canon degree counts the longer side of the path to the apex, and civil degree counts
            // both sides. For CousinSon the path is 2 generations up to the grandparents and 3
            // down, giving canon 3 and civil 5. A spouse is 0 and 0, and the apex is the marriage
            // itself.
            var cases = new (IPerson other, string role, object apex, int canon, int civil)[]
            {
                (_father, "F", _father, 1, 1),
                (_grandma, "PM", _grandma, 2, 2),
                (_sister, "Z", _firstMarriage, 1, 2),
                (_halfBrother, "PS", _father, 1, 2),
                (_uncle, "PB", _grandparents, 2, 3),
                (_cousin, "PGD", _grandparents, 2, 4),
                (_cousinSon, "PGCS", _grandparents, 3, 5),
                (_wife, "W", _egoMarriage, 0, 0),
            };
            foreach (var (other, role, apex, canon, civil) in cases)
            {
                IKinship kinship = _kin.CalculateKinship(_ego.ID, other.ID);
                Assert.True(kinship != null, other.Name.GivenName);
                Assert.Equal(role, kinship.Role);
                // Apexes are compared by kind and ID through Key, because an apex may be a person
                // or a union.
                Assert.Equal(Key(apex), Key(_kin.GetKinshipApex(kinship)));
                Assert.Equal((canon, civil), (_kin.GetCanonDegree(kinship), _kin.GetCivilDegree(kinship)));
            }

            IKinship grandma = _kin.CalculateKinship(_ego.ID, _grandma.ID);
            Assert.True(_kin.IsAncestor(grandma));
            Assert.False(_kin.IsDescendant(grandma));
            // With false, the path lists only the people stepped through from Ego to Grandma, in
            // order.
            Assert.Equal(new[] { "Father", "Grandma" }, _kin.GetKinshipPath(grandma, false).Select(k => ((IPerson)k.Other).Name.GivenName));
            IKinship cousin = _kin.CalculateKinship(_ego.ID, _cousin.ID);
            Assert.Equal(new[] { "F", "PB", "PGD" }, _kin.GetKinshipSteps(cousin, false).Select(k => k.Role));
            // Father and Mother meet in one union, so Sister is reached through a single kinship
            // rather than one per parent.
            Assert.Single(_kin.CalculateKinships(_ego.ID, _sister.ID));   // both parents are one apex

            IKinship stepmother = _kin.CalculateKinship(_ego.ID, _stepmother.ID);
            Assert.Equal("PW", stepmother.Role);   // father's wife, through the second marriage
            Assert.Equal(Key(_father), Key(_kin.GetCommonRelative(stepmother)));
            Assert.Equal("S", _kin.CalculateKinship(_stepmother.ID, _halfBrother.ID).Role);
        }

        [Fact]
        public void KinshipLoadedFromTheFileMatchesTheLiveGraph()
        {
            // Reopen gives a fresh DataManager that has read the tree back from the file. Its
            // engine must be started before it can be queried.
            _tree.Reopen();
            DataManager dm = _tree.Data;
            dm.BeginInitializeKinship();
            Assert.Equal(new[] { "PS", "PGCS", "W" },
                new[] { _halfBrother, _cousinSon, _wife }.Select(p => dm.Kinship.CalculateKinship(_ego.ID, p.ID)?.Role));
        }

        [Fact]
        public void DetachingSpouseAndChildReachesTheEngineLiveAndUndoRestoresIt()
        {
            Assert.Equal("PW", Role(_stepmother));

            // After Stepmother is detached, the union still holds Father and HalfBrother, so
            // HalfBrother keeps his role while Stepmother has none.
            RelationshipExtensions.DetachSpouse(_secondMarriage, _stepmother, Dm);   // the union keeps Father and the child
            Assert.Null(Role(_stepmother));
            Assert.Equal("PS", Role(_halfBrother));

            // With HalfBrother gone, only Father is left in the union, and the union itself
            // disappears from Dm.Relationships. Sister's role through the first marriage is
            // unaffected.
            RelationshipExtensions.DetachChild(_secondMarriage, _halfBrother, Dm);   // the union is dissolved
            Assert.Null(Dm.Relationships.Get(_secondMarriage.ID));
            Assert.Null(Role(_halfBrother));
            Assert.Equal("Z", Role(_sister));

            // A single undo is enough to give HalfBrother his role back.
            Commands.Undo();
            Assert.Equal("PS", Role(_halfBrother));
        }

        [Fact]
        public void KinshipTransactionAppliesItsEditsOnCommitAndDropsThemOnRollback()
        {
            // While a transaction is open, the engine holds back the links saved to the tree.
            // Commit applies them, and rollback drops them.
            var service = (IKinshipManagerTransactionService)Dm;

            service.BeginTransaction();
            IPerson son = Person("Son", Sex.Male);
            BusinessRules.Relationships.AttachChild(new FamilyInfo { Union = _egoMarriage }, son, Dm);
            Assert.Null(Role(son));
            service.CommitTransaction();
            Assert.Equal("S", Role(son));
            Assert.Equal("CS", _kin.CalculateKinship(_father.ID, son.ID).Role);   // grandson

            service.BeginTransaction();
            IPerson daughter = Person("Daughter", Sex.Female);
            BusinessRules.Relationships.AttachChild(new FamilyInfo { Union = _egoMarriage }, daughter, Dm);
            service.RollbackTransaction();
            Assert.Null(Role(daughter));

            // After the rollback, the engine does not know Daughter even though the tree still
            // holds her link. Reloading the engine from the tree brings her in.
            Dm.ResetKinshipManager(_ego);   // reloads from the tree, which kept the link
            Assert.Equal("D", Role(daughter));
        }

        [Fact]
        public void AncestorAndDescendantListsFollowTheFamilies()
        {
            // Only blood ancestors are listed, so Stepmother is not among Ego's ancestors and
            // spouses are not among Grandma's descendants.
            Assert.Equal(new[] { "Father", "Grandma", "Grandpa", "Mother" }, Names(Dm.GetAncestors(_ego)));
            Assert.Equal(new[] { "Cousin", "CousinSon", "Ego", "Father", "HalfBrother", "Sister", "Uncle" }, Names(Dm.GetDescendants(_grandma)));
            Assert.Equal(new[] { "Ego", "Grandma", "Grandpa", "HalfBrother", "Sister" }, Names(Dm.GetAncestorsDescendants(_father)));
            Assert.Equal(new[] { "Cousin", "CousinSon" }, Names(Dm.GetDescendantsForColorCoding(_uncle)));
            Assert.Empty(Dm.GetDescendants(_wife));
        }

        [Fact]
        public void GenerationCountAndStatisticsCountTheTree()
        {
            // Counts the generations spanned by a person's ancestors and descendants. For Ego this
            // is Grandpa, Father and Ego, which is 3.
            Assert.Equal(3, Dm.GetGenerationCount(_ego.ID));
            Assert.Equal(4, Dm.GetGenerationCount(_uncle.ID));   // Grandpa down to CousinSon
            Assert.Equal(1, Dm.GetGenerationCount(_wife.ID));
            // The six unions are the grandparents, Father's two marriages, Uncle with Aunt, Cousin
            // alone, and Ego with Wife. Every name shares the surname Lee.
            Assert.Equal(6, Dm.MarriageCount);
            Assert.Equal(1, Dm.SurnameCount);
        }

        [Fact]
        public void ValidateSelectedPersonRefusesALoop()
        {
            // A selection is refused when the chosen person is the target itself, one of the
            // target's ancestors, or one of its descendants. The ID overload follows the same
            // rule.
            Assert.False(Dm.ValidateSelectedPerson(_grandpa, _ego));      // an ancestor
            Assert.False(Dm.ValidateSelectedPerson(_cousinSon, _uncle));  // a descendant
            Assert.False(Dm.ValidateSelectedPerson(_ego, _ego));
            Assert.True(Dm.ValidateSelectedPerson(_wife, _ego));
            Assert.True(Dm.ValidateSelectedPerson(_uncle, _ego));         // a collateral relative

            Assert.False(Dm.ValidateSelectedPerson(_grandpa.ID, _ego.ID));
            Assert.False(Dm.ValidateSelectedPerson(_cousinSon.ID, _uncle.ID));
            Assert.True(Dm.ValidateSelectedPerson(_wife.ID, _ego.ID));
        }

        [Fact]
        public async Task AsyncKinshipIsCalculatedAgainAfterACancelAndAfterAChange()
        {
            // A token that is already cancelled makes the call fail. The next call with a live
            // token must still complete and return a result.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => _kin.CalculateKinshipAsync(_ego.ID, _sister.ID, new CancellationToken(true)));
            IKinship sister = await _kin.CalculateKinshipAsync(_ego.ID, _sister.ID, CancellationToken.None);
            Assert.Equal("Z", sister.Role);

            // After Sister is detached, a new async request has to reflect the change and return
            // null.
            RelationshipExtensions.DetachChild(_firstMarriage, _sister, Dm);
            Assert.Null(await _kin.CalculateKinshipAsync(_ego.ID, _sister.ID, CancellationToken.None));
        }
    }
}
