namespace TaldaTor.Shared
{
    /// <summary>How a single date point is meant.</summary>
    public enum DateQualifier
    {
        None = 0,
        About,
        Estimated,
        Calculated,
        Before,
        After,
    }
}
