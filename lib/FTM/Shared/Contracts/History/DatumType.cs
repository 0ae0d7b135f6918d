namespace FTM.Shared.Contracts.History
{
    /// <summary>
    /// Kinds of stored data an owner node of a history description can point at. The values share the
    /// owner node's table-id slot with CommandOwner, so they are kept apart from its values.
    /// </summary>
    public enum DatumType
    {
        FactType = 100,
    }
}
