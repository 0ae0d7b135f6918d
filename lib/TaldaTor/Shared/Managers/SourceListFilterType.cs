namespace TaldaTor.Shared
{
    /// <summary>
    /// Which unlinked citations <see cref="GeneralCitationManager.GetUnlinkedCitations"/> lists; the
    /// storage reads it (src/ names no value of it).
    /// </summary>
    public enum SourceListFilterType
    {
    }
}
