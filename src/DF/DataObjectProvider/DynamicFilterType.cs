namespace FTM.Data.DF.DataObjectProvider
{
    /// <summary>The kind of a stored dynamic filter (colour group or saved filter).</summary>
    public enum DynamicFilterType
    {
        Default = 0,
        /// <summary>A colour set on one person.</summary>
        Person,
        Ancestors,
        Descendants,
        Descenders,
        AncestorsDescendants,
        Ancestors_DirectLine,
        Descendants_DirectLine,
        FourColorAncestors,
        FourColorAncestorsDescendants,
        FamilyGroup,
        KinshipDeep,
        /// <summary>A group of persons picked by hand.</summary>
        Custom,
        Couple,
        CoupleDelete,
        Colleague,
        MemberOf,
        MemberOfDelete,
        /// <summary>A saved filter whose persons come from its items.</summary>
        Regular
    }
}
