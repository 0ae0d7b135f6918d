namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The status of a relationship; stored as a short.</summary>
    public enum RelationshipStatus : short
    {
        Unknown = 0,
        /// <summary>The status a new relationship gets.</summary>
        MarriedNoDivorce = 1,
        MarriedSinceDeath = 2,
        Divorced = 3,
        Separated = 4,
    }
}
