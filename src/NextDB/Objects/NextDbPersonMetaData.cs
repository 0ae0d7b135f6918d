namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The Person table. [1] Guid; [2] Sex (the sex fact's text); [3]-[6] the ids of the preferred
    /// name, sex, birth and death facts; [7] PreferredRelID; [8] PreferredChildRelID;
    /// [9] PreferredMediaFileID; [10] PreferredMediaFileCrop (JSON); [11] Title; [12]-[16] the
    /// name: FullName, FullNameReversed, GivenName, NameSuffix and SortName (the reversed name in
    /// lower case); [17]-[22] BirthDate, BirthYear, BirthPlaceID, DeathDate, DeathYear,
    /// DeathPlaceID; [23] IsLiving (0 unknown, 1 living, 2 deceased: set by hand); [24] HasEmail;
    /// [25] CreateDate; [26] ChangeDate; [27] FamilyName (the surname). The columns that repeat
    /// facts are kept in step by the person manager whenever a fact of the person is saved.
    /// </summary>
    public static class NextDbPersonMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Person", NextDbUtil.Person,
            "Guid:s", "Sex:s", "NameFactID:i", "SexFactID:i", "BirthFactID:i", "DeathFactID:i",
            "PreferredRelID:i", "PreferredChildRelID:i", "PreferredMediaFileID:i", "PreferredMediaFileCrop:s",
            "Title:s", "FullName:s", "FullNameReversed:s", "GivenName:s", "NameSuffix:s", "SortName:s",
            "BirthDate:s", "BirthYear:i", "BirthPlaceID:i", "DeathDate:s", "DeathYear:i", "DeathPlaceID:i",
            "IsLiving:i", "HasEmail:b", "CreateDate:i", "ChangeDate:i", "FamilyName:s");

        internal const int Guid = 1, Sex = 2, NameFactID = 3, SexFactID = 4, BirthFactID = 5, DeathFactID = 6,
            PreferredRelID = 7, PreferredChildRelID = 8, PreferredMediaFileID = 9, PreferredMediaFileCrop = 10,
            Title = 11, FullName = 12, FullNameReversed = 13, GivenName = 14, NameSuffix = 15, SortName = 16,
            BirthDate = 17, BirthYear = 18, BirthPlaceID = 19, DeathDate = 20, DeathYear = 21, DeathPlaceID = 22,
            IsLiving = 23, HasEmail = 24, CreateDate = 25, FamilyName = 27;
    }
}
