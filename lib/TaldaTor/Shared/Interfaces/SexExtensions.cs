namespace TaldaTor.Shared.Interfaces
{
    public static class SexExtensions
    {
        /// <summary>The opposite sex: Male and Female swap, Unknown stays Unknown.</summary>
        public static Sex Reverse(this Sex sex) => sex == Sex.Male ? Sex.Female : sex == Sex.Female ? Sex.Male : Sex.Unknown;
    }
}
