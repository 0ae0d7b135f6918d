/*
 * Tests how stored genealogy text is read back and shown. Each fact feeds a stored or typed value
 * through a decoder or formatter and checks the displayed or re-encoded string: dates and their
 * ordering, ages, person and place names, source citations, RTF notes and kinship codes. The tests
 * share no state, so they can run in any order.
 */
using FTM.Data.DB;
using FTM.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using Xunit;

namespace FTM.Data.Tests
{
    public class FormattingTests
    {
        static string Show(string stored) => stored.DecodeDate().ToString();

        [Fact]
        public void ExactAndPartialDatesAreReadAndShown()
        {
            Assert.Equal("12 Mar 1850", Show("12 MAR 1850"));
            // A month-first form with a comma is read as the same date and shown day-first.
            Assert.Equal("12 Mar 1850", Show("March 12, 1850"));
            Assert.Equal("Mar 1850", Show("mar 1850"));
            Assert.Equal("1850", Show("1850"));
            Assert.Equal(1850, "12 Mar 1850".DecodeDate().Year);
            // The cast to Date gives access to EncodeDate, which writes the upper-case stored form
            // even when the input was lower case.
            Assert.Equal("12 MAR 1850", ((Date)"12 mar 1850".DecodeDate()).EncodeDate());
            Assert.Null("  ".DecodeDate());
        }

        [Fact]
        public void QualifiedDatesKeepTheirQualifierAndSortAroundTheExactDate()
        {
            Assert.Equal("Abt. 1850", Show("abt 1850"));
            // The qualifier word "about" is stored as the short upper-case form.
            Assert.Equal("ABT 1850", ((Date)"about 1850".DecodeDate()).EncodeDate());
            var before = "bef 1850".DecodeDate();
            var exact = "1850".DecodeDate();
            var after = "aft. 1850".DecodeDate();
            Assert.Equal("Bef. 1850", before.ToString());
            Assert.Equal("Aft. 1850", after.ToString());
            var comparer = new DateComparer();
            // For the same year, the comparer puts a "before" date ahead of the exact date and an
            // "after" date behind it.
            Assert.Equal(-1, comparer.Compare(before, exact));
            Assert.Equal(1, comparer.Compare(after, exact));
        }

        [Fact]
        public void RangesAreReadFromBetweenAndFromToForms()
        {
            var between = "bet 1840 and 1845".DecodeDate();
            Assert.Equal("Bet. 1840 and 1845", between.ToString());
            // A range reports its first year as its Year.
            Assert.Equal(1840, between.Year);
            // The hyphenated year form is stored in the same way as a "between ... and" range.
            Assert.Equal("BET 1840 AND 1845", ((Date)"1840-1845".DecodeDate()).EncodeDate());
            Assert.Equal("From Jun 1840 to 3 May 1845", Show("FROM JUN 1840 TO 3 MAY 1845"));
        }

        [Fact]
        public void UnreadableDateTextIsKeptAsText()
        {
            var date = "in the spring".DecodeDate();
            Assert.Equal("in the spring", date.ToString());
            Assert.Null(date.Year);
            Assert.Equal("(in the spring)", ((Date)date).EncodeDate());
            Assert.Equal("in the spring", Show("(in the spring)"));
            Assert.Equal("31 Feb 1850", Show("31 Feb 1850"));
            // An impossible day is kept as text rather than rejected, so it has no Year.
            Assert.Null("31 Feb 1850".DecodeDate().Year);
        }

        [Fact]
        public void AgeCountsDaysBetweenExactDates()
        {
            var birth = (SDNDate)"1 Jan 1850".DecodeDate();
            var death = (SDNDate)"1 Jan 1900".DecodeDate();
            // There are 50 years of 365 days, plus 12 leap days (1852 through 1896; 1900 is not a
            // leap year), giving 18250 + 12 = 18262.
            Assert.Equal(18262, new Age(birth, death, false).InDays);
            // With an approximate birth date and the flag set to true, no day count is produced.
            Assert.Equal(0, new Age((SDNDate)"abt 1850".DecodeDate(), death, true).InDays);
        }

        [Fact]
        public void PersonNamesAreStoredWithTheFamilyNameMarkedAndShownInBothOrders()
        {
            var stored = PersonName.EncodeOrEmpty(" John  William", "Smith", "Jr.");
            // Extra spaces are collapsed, and the family name is wrapped in slashes.
            Assert.Equal("John William /Smith/ Jr.", stored);
            // When every part is null or blank, the result is an empty string rather than bare
            // slashes.
            Assert.Equal(string.Empty, PersonName.EncodeOrEmpty(null, "", " "));

            var name = PersonName.Decode(stored);
            Assert.Equal("Smith", name.FamilyName);
            Assert.Equal("John William Smith Jr.", name.ToString());
            Assert.Equal("Smith, John William Jr.", name.FullNameReversed);
            Assert.Equal("John William Smith Jr.", ((IPersonName)name).ToString(NameFormat.Given));
            Assert.Equal("John", PersonName.Decode("John").GivenName);
        }

        [Fact]
        public void TypedNamesAreParsedAndUnbalancedMarksRejected()
        {
            var authority = new NameAuthority();
            Assert.Equal("John Smith", authority.ParseName("Smith, John").ToString());
            Assert.Equal("Smith, John Henry Sr.", authority.ParseName("John Henry Smith Sr.").FullNameReversed);
            Assert.Equal("John Smith", authority.ParseName("John /Smith/").ToString());
            // A single unbalanced slash makes the parse throw instead of guessing.
            Assert.Throws<NameParseException>(() => authority.ParseName("John /Smith"));
        }

        [Fact]
        public void PlaceNamesKeepCoordinatesThroughTheStoredForm()
        {
            var name = new PlaceName("London ,Middlesex, England") { Latitude = 51.5f, Longitude = -0.1275f };
            var decoded = name.EncodePlaceName().DecodePlaceName();
            // Spacing around commas is normalised, and the coordinates survive the encode-decode
            // round trip.
            Assert.Equal("London, Middlesex, England", decoded.ToString());
            Assert.Equal(51.5f, decoded.Latitude);
            Assert.Null(decoded.Code);
            // A name without coordinates round-trips unchanged.
            Assert.Equal("London, England", "London, England".DecodePlaceName().EncodePlaceName());
            // A negative longitude is shown as a positive value with W.
            Assert.Equal("51.5° N, 0.1275° W", LocationUtils.BuildLocationDisplayString(51.5f, -0.1275f));
        }

        [Fact]
        public void CitationsFormatAsReferenceNotesOrAsUnknownSource()
        {
            var citation = new SourceCitation
            {
                Location = "p. 12", CitationText = "Entry 5", Info = CitationInfo.Text,
                Master = new Source { Title = "Parish Register", Author = "St Mary", PublisherLocation = "London", PublisherName = "Church", PublishDate = "1900" },
            };
            // The "FRN" format adds the publisher details in parentheses and the citation text.
            // The "SRN" format on the next line omits both.
            Assert.Equal("St Mary, Parish Register (London: Church, 1900), p. 12. Entry 5", CitationFormatInfo.Default.Format("FRN", citation, null));
            Assert.Equal("St Mary, Parish Register, p. 12.", CitationFormatInfo.Default.Format("SRN", citation, null));
            Assert.Equal("Parish Register, p. 12", citation.ToString());
            var unknown = new SourceCitation { Location = "p. 3" }.ToString();
            // A citation with no master source formats to text that IsUnknownCitation recognises.
            Assert.True(CitationFormatInfo.IsUnknownCitation(unknown));
        }

        [Fact]
        public void RtfNotesBecomePlainText()
        {
            const string rtf = @"{\rtf1\ansi\ansicpg1252{\fonttbl{\f0 Arial;}}{\*\generator Test;}\f0\fs20 Hello\par W\'f6rld \u8364?\tab x\}\par}";
            Assert.Equal("Hello\nWörld €\tx}", RtfFormatInfo.FastRtfToText(rtf));
            // With this flag set, line breaks and tabs become spaces instead.
            Assert.Equal("Hello Wörld € x}", rtf.RTFToPlainText(true));
            // Input without RTF markup passes through unchanged.
            Assert.Equal("plain", RtfFormatInfo.FastRtfToText("plain"));
        }

        [Fact]
        public void KinshipRolesTakeTheSexOfTheRelative()
        {
            // Giving a role the sex of the relative turns "E" into "H" for a male. Reversing the
            // gender maps "H" to "W".
            Assert.Equal("H", KinshipRole.Genderize("E", Sex.Male));
            Assert.Equal("W", KinshipRole.ReverseGender("H"));
            Assert.Equal(Sex.Female, KinshipRole.GetSex("FM"));
            Assert.Equal("PP", "FM".Neuterize());
            Assert.Equal("Father's mother", StringExtensions.ToKinship("FM"));
        }
    }
}
