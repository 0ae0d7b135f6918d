/*
 * Checks how FamilySearchUtilities matches events across two containers by the FamilySearch
 * identifiers of their target persons, and how GetPreferred thins a list of events. FsPerson
 * builds a person with an Ancestry identifier and, when given, a FamilySearch one. The containers
 * stand for the two sides of a person merge. The first test shows that the event type decides
 * which relatives count: child relations for a baptism, spouse relations for a sealing to a
 * spouse.
 */
using System.Collections.Generic;
using Ancestry.PersonModel;
using FTM.Data.PersonModel;
using Xunit;

namespace FTM.Data.Tests
{
    /// <summary>Matching on FamilySearch ids and LDS ordinances, as person merges use it.</summary>
    public class ExtrasTests
    {
        /// <summary>
        /// Every person gets an Ancestry identifier built from its gid. The FamilySearch identifier
        /// is added only when fsId is not null, so person "b" itself has none.
        /// </summary>
        private static Person FsPerson(string gid, string fsId)
        {
            var p = new Person { Gid = new GID(gid) };
            p.Identifiers.Add(new Identifier { Type = IdentifierType.Ancestry, Value = "A-" + gid });
            if (fsId != null)
                p.Identifiers.Add(new Identifier { Type = IdentifierType.FamilySearch, Value = fsId });
            return p;
        }

        [Fact]
        public void OrdinanceTargetIsFoundAmongTheRelativesByFamilySearchId()
        {
            var containerA = new Container();
            containerA.AddPerson(FsPerson("a-target", "KWZ1-ABC"));
            var containerB = new Container();
            var personB = FsPerson("b", null);
            // The spouse and the adoptive child of person B both carry the same FamilySearch id as
            // the target in container A, so only the relation type can tell them apart.
            personB.Family.Add(new FamilyRelation { Type = FamilyRelationType.Spouse, TargetGid = new GID("b-spouse") });
            personB.Family.Add(new FamilyRelation { Type = FamilyRelationType.ChildAdoptive, TargetGid = new GID("b-child") });
            containerB.AddPerson(personB);
            containerB.AddPerson(FsPerson("b-spouse", "KWZ1-ABC"));
            containerB.AddPerson(FsPerson("b-child", "KWZ1-ABC"));
            var baptism = new Event { Type = EventType.Baptism, TargetGid = new GID("a-target") };

            // The baptism's target is looked up in container A, and its FamilySearch id is then
            // searched for among personB's relatives in container B.
            var target = new FamilySearchUtilities().FindTargetForMatchingFsId(baptism, personB, containerA, containerB);

            // The spouse carries the id too, but only child relations count for a baptism.
            Assert.Equal(new GID("b-child"), target);
            // A sealing to a spouse finds the spouse.
            var sealing = new Event { Type = EventType.SealingToSpouse, TargetGid = new GID("a-target") };
            // The same relatives and the same id, but this event type picks the spouse relation.
            Assert.Equal(new GID("b-spouse"), new FamilySearchUtilities().FindTargetForMatchingFsId(sealing, personB, containerA, containerB));
        }

        [Fact]
        public void EventsAreMatchedWhenTheirTargetsShareTheFamilySearchId()
        {
            var containerA = new Container();
            containerA.AddPerson(FsPerson("x", "LZ9-001"));
            var containerB = new Container();
            containerB.AddPerson(FsPerson("y", "LZ9-001"));
            containerB.AddPerson(FsPerson("z", "LZ9-002"));
            var eventA = new Event { Type = EventType.Endowment, TargetGid = new GID("x") };

            var utilities = new FamilySearchUtilities();
            // Matching targets return the first event itself (Assert.Same). Targets with different
            // FamilySearch ids return null.
            Assert.Same(eventA, utilities.CheckForMatchingFsId(eventA, new Event { TargetGid = new GID("y") }, containerA, containerB));
            Assert.Null(utilities.CheckForMatchingFsId(eventA, new Event { TargetGid = new GID("z") }, containerA, containerB));
        }

        [Fact]
        public void PreferredEventsKeepOnePerTypeTitleAndTarget()
        {
            var low = new Event { Type = EventType.Baptism, TargetGid = new GID("p1"), Priority = 1 };
            var events = new List<Event>
            {
                new Event { Type = EventType.Baptism, TargetGid = new GID("p1"), Priority = 5 },
                low,
                new Event { Type = EventType.Baptism, TargetGid = new GID("p1") },
                new Event { Type = EventType.Baptism, TargetGid = new GID("p2") },
            };

            // Three baptisms share the target p1 and one has p2. The test expects two events back,
            // in list order.
            var preferred = events.GetPreferred();

            Assert.Equal(2, preferred.Count);
            // Of the three p1 baptisms, the one with Priority 1 is kept, not the one with 5 and
            // not the one with no priority set.
            Assert.Same(low, preferred[0]);
            Assert.Same(events[3], preferred[1]);
        }
    }
}
