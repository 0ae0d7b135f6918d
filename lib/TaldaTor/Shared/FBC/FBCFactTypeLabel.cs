namespace TaldaTor.Shared.FBC
{
    public static class FBCFactTypeLabel
    {
        /// <summary>The label of the custom fact type that holds the text.</summary>
        public static string GetLabel(FBCFactTypes type)
        {
            return type == FBCFactTypes.Story ? "Story" : "Biography";
        }
    }
}
