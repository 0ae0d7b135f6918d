using System;
using System.Collections.Generic;
using FTM.Data.Kinship;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    public class ModelIdTests
    {
        [Fact]
        public void NoneIsTheDefaultRecordNumberZeroAndAnyIsAnotherInvalidId()
        {
            // Records store "no relationship" as (int)RelationshipID.None; a default id reads as None.
            Assert.Equal(0, (int)RelationshipID.None);
            Assert.True(default(PersonID) == PersonID.None);
            Assert.True(PersonID.Any != PersonID.None);
            // DataManager compares a MediaID with SourceID.Any through their int values.
            Assert.Equal((int)SourceID.Any, (int)MediaID.Any);
            Assert.False(PlaceID.None.IsValid);
            Assert.False(PlaceID.Any.IsValid);
            Assert.True(((PlaceID)7).IsValid);
            // Sorted lists read a missing item's id as (int)(item?.ID ?? 0).
            MediaID? missing = null;
            Assert.Equal(0, (int)(missing ?? 0));
        }

        [Fact]
        public void AGuidPidIsValidAndItsTextGivesTheGuidBack()
        {
            // Creating a person reuses a valid PID as new Guid(pid.ToString()).
            var guid = Guid.NewGuid();
            var pid = (PersonID)guid;
            Assert.True(pid.IsValid);
            Assert.Equal(guid, new Guid(pid.ToString()));
            Assert.Equal("42", ((PersonID)42).ToString());
        }

        [Fact]
        public void IdsSortByNumberAndWorkAsDictionaryKeys()
        {
            var ids = new List<PersonID> { (PersonID)10, (PersonID)2, (PersonID)33 };
            ids.Sort();
            Assert.Equal(new[] { 2, 10, 33 }, ids.ConvertAll(id => (int)id));

            var names = new Dictionary<RelationshipID, string> { [(RelationshipID)5] = "a" };
            Assert.Equal("a", names[(RelationshipID)5]);
            Assert.False(names.ContainsKey((RelationshipID)6));
        }

        [Fact]
        public void KinshipVertexOfAPersonIdEqualsTheVertexOfItsNumber()
        {
            var fromId = new VertexKey((PersonID)12);
            var fromNumber = new VertexKey(12, VertexKind.Person);
            Assert.Equal(fromNumber, fromId);
            Assert.Equal(fromNumber.GetHashCode(), fromId.GetHashCode());
            Assert.NotEqual(new VertexKey((RelationshipID)12), fromId);
        }

        [Fact]
        public void WellKnownFactTypesMatchTheNumbersPeopleAreCreatedWith()
        {
            // New people get their NAME and SEX facts from fact types 1 and 48.
            Assert.Equal(FactTypeID.Name, (FactTypeID)1);
            Assert.Equal(FactTypeID.Sex, (FactTypeID)48);
            Assert.Equal(CoreFactTypeId.Birth, (int)FactTypeID.Birth);
        }

        [Fact]
        public void FactTypeListSurvivesTheSettingsStringRoundTrip()
        {
            var converter = new ListConverter<FactTypeID>();
            var text = converter.ConvertToString(new List<FactTypeID> { FactTypeID.Birth, (FactTypeID)1001 });
            var back = (IList<FactTypeID>)converter.ConvertFromString(text);
            Assert.Equal(new[] { FactTypeID.Birth, (FactTypeID)1001 }, back);
            Assert.Null(converter.ConvertFromString(""));
        }
    }
}
