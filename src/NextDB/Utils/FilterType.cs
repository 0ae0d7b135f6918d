namespace FTM.Data.NextDB.Utils
{
    /// <summary>The kind of one item of a saved dynamic filter (its "Type" in the item's JSON).</summary>
    public enum FilterType
    {
        /// <summary>One person (PersonId).</summary>
        Include = 0,
        /// <summary>Everybody.</summary>
        IncludeAll,
        /// <summary>Ancestors of a person (PersonId, Generations; 0 = all).</summary>
        Ancestors,
        /// <summary>Descendants of a person (PersonId, Generations; 0 = all).</summary>
        Descendants,
        /// <summary>A condition on any fact or on one fact type (FactTypeId, Field, Condition, Value, Value2).</summary>
        AllFilter,
        /// <summary>A condition on a vital fact: birth, marriage, death (FactTypeId, Field, Condition, Value, Value2).</summary>
        VitalFilter,
        RootBranchFilter,
        YDnaTypeFilter,
        MtDnaTypeFilter,
        LocationFilter,
        ReligionFilter,
        OccupationFilter,
        EducationFilter,
        LanguageFilter,
        NationalityFilter,
        ImmigrationFilter,
        MilitaryFilter,
        PropertyFilter,
        CauseOfDeathFilter,
        CustomTypeFilter,
        UserDateFilter,
        ChapterFilter
    }
}
