namespace FTM.Bridge
{
    /// <summary>What the kinship engine asks of the database: the sex of a person, for the male or female form of a role.</summary>
    public interface IDbCallbacks
    {
        PersonSex SexForPerson(int objId);
    }
}
