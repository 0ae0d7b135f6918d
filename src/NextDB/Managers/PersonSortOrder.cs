namespace FTM.Data.NextDB.Managers
{
    /// <summary>The keys by which the person manager sorts persons.</summary>
    public enum PersonSortOrder
    {
        /// <summary>Family name, then given names.</summary>
        FamilyName,
        /// <summary>Given names, then family name.</summary>
        GivenName,
        BirthDate,
        MarriageDate,
        DeathDate,
        /// <summary>"Given Family Suffix".</summary>
        FullName,
        /// <summary>"Family, Given Suffix".</summary>
        FullNameReversed,
        /// <summary>The name as the formatter of the sort parameter (a FormatInfo or a Func&lt;IDbPerson, string&gt;) writes it.</summary>
        PersonNameFormatterFunction,
        /// <summary>As PersonNameFormatterFunction, with the reversed ("R") name.</summary>
        PersonNameFormatterFunctionReversed,
        /// <summary>Family name, given names and suffix, each compared on its own (the LDS name order).</summary>
        LDSName,
        /// <summary>The time from birth to death (or to today for the living).</summary>
        Age,
        /// <summary>The sort parameter decides: a Predicate&lt;IDbPerson&gt; (matching persons first) or a Comparison&lt;IDbPerson&gt;.</summary>
        Predicate,
    }
}
