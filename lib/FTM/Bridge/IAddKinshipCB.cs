namespace FTM.Bridge
{
    /// <summary>Receives the kinships the engine lists (all kinships of a pair, the path or the steps of one), one call each.</summary>
    public interface IAddKinshipCB
    {
        void AddKinship(KinshipBridge kin, object ctx);
    }
}
