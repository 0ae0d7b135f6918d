/*
 * Builds paths for per-person profile pictures: a "Person Profiles" folder under the given media
 * folder, or by default under the current tree's media directory. The folder holds one
 * <personId>.png per person, so person 42 gets Person Profiles\42.png.
 */
using System.IO;
using FTM.Shared;

namespace FTM.Data
{
  public static class PersonProfilesUtil
  {
    private const string PersonProfilesFolder = "Person Profiles";

    public static string PersonProfilesDirectory
    {
      get { return GetPersonProfileFolder(); }
    }

    public static string GetPersonProfileFolder(string baseMediaFolder = null)
    {
      return Path.Combine(baseMediaFolder ?? FileUtils.GetMediaDirectory(FileUtils.FtmTreeDataFilePath), PersonProfilesFolder);
    }

    public static string ConstructMediaPath(long personId, string baseMediaFolder = null)
    {
      return Path.Combine(GetPersonProfileFolder(baseMediaFolder), string.Format("{0}{1}", personId, ".png"));
    }
  }
}
