/*
 * Person sort keys with explicit values 0 through 11, so inserting a member elsewhere would not
 * shift the existing numbers.
 */
namespace FTM.Data
{
    public enum FtmPersonSortOrder
    {
        FamilyName = 0,
        GivenName = 1,
        BirthDate = 2,
        MarrDate = 3,
        DeathDate = 4,
        FullName = 5,
        FullNameReversed = 6,
        PersonNameFormatterFunction = 7,
        PersonNameFormatterFunctionReversed = 8,
        StickyNode = 9,
        Age = 10,
        Predicate = 11,
    }
}
