namespace TaldaTor.Shared.FBC
{
    /// <summary>The custom fact types that hold book texts of a person.</summary>
    public enum FBCFactTypes
    {
        Biography,
        Story,
    }
}
