namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The link of a child to its parents' relationship.</summary>
    public interface IChild : IOrdered
    {
        IPerson Person { get; }
        RelationshipInfo RelationshipWithFather { get; set; }
        RelationshipInfo RelationshipWithMother { get; set; }
    }
}
