namespace TaldaTor.Shared
{
    /// <summary>How one person (Other) is related to another (Ego); Role is the kinship role code (see FTM.Shared.KinshipRole).</summary>
    public interface IKinship
    {
        object Ego { get; }
        object Other { get; }
        string Role { get; }
    }
}
