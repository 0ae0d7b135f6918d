/*
 * Maps a master source type number, optionally with a field number, to a title string or to the
 * title's index.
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
