namespace TaldaTor.Shared.Interfaces
{
    /// <summary>
    /// The conditions of a person filter, handed through IPerson.FilterMatch to the database record,
    /// which evaluates them (its members come with the database layer).
    /// </summary>
    public class PersonFilterParameters
    {
    }
}
