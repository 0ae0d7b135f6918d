namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A person's sex; the number is what a SEX fact stores as its text ("D" format).</summary>
    public enum Sex
    {
        Unknown = 0,
        Male = 1,
        Female = 2,
    }
}
