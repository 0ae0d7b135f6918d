/*
 * Looks up titles, or a title index, by integer master source type and field number.
 */
namespace FTM.Data.CommandDescription.FormatInfo
{
    public interface IMasterSourceTitleResolver
    {
        string GetTitle(int masterSourceType);
        string GetTitle(int masterSourceType, int fieldNumber);
        int GetTitleIndex(int masterSourceType);
    }
}
