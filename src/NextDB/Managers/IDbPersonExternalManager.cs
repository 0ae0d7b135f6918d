namespace FTM.Data.NextDB.Managers
{
    /// <summary>The ids that persons have in outside services (FamilySearch, Findmypast, ...).</summary>
    public interface IDbPersonExternalManager
    {
        /// <summary>The person's id in the service, or null.</summary>
        string GetExternalId(int externalSource, int personId);

        /// <summary>Stores the person's id in the service; null or empty removes it.</summary>
        void SetExternalId(int externalSource, int personId, string externalId);
    }
}
