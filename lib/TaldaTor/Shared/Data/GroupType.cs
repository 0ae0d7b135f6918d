namespace TaldaTor.Shared.Data
{
    /// <summary>
    /// The kind of a colour group as shown to the user; for four-colour groups, which grandparent
    /// line of the root a member is in (FF = father's father, FM = father's mother, ...).
    /// </summary>
    public enum GroupType
    {
        None = 0,
        Ancestors,
        Descendants,
        Descenders,
        AncestorsDescendants,
        DirectAncestors,
        DirectDescendants,
        FamilyGroup,
        Kinship,
        FFAncestors,
        FMAncestors,
        MFAncestors,
        MMAncestors
    }
}
