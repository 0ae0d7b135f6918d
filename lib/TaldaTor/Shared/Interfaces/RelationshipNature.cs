namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The nature of a relationship (also of a child's link to a parent); stored as a short.</summary>
    public enum RelationshipNature : short
    {
        RelationshipKnown = 1,
        Unmarried = 2,
        Engaged = 3,
        FriendShip = 4,
        HouseholdRelative = 5,
        Parents = 6,
        /// <summary>The nature a new relationship gets.</summary>
        Spouse = 7,
        Other = 8,
    }
}
