namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Status and nature of a child's link to one parent.</summary>
    public class RelationshipInfo
    {
        public RelationshipInfo(RelationshipStatus status, RelationshipNature nature)
        {
            Status = status;
            Nature = nature;
        }

        public RelationshipStatus Status { get; }
        public RelationshipNature Nature { get; }
    }
}
