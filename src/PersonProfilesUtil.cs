using System.IO;
using FTM.Shared;

namespace FTM.Data
{
    /// <summary>
    /// Utility class for PersonProfiles.
    /// </summary>
    public static class PersonProfilesUtil
    {
        private const string PersonProfilesFolder = "Person Profiles";

        /// <summary>
        /// Gets path to the person profile images folder related to the tree data file. 
        /// </summary>
        public static string PersonProfilesDirectory 
        { 
            get
            {
                return GetPersonProfileFolder();    
            } 
        }

        /// <summary>
        /// Construct full path to the person profile folder.
        /// </summary>
        public static string GetPersonProfileFolder(string baseMediaFolder = null)
        {
            // With no base folder given, the media folder of the current tree data file is used,
            // so the result follows that file.
            string mediaFolder = baseMediaFolder ?? FileUtils.GetMediaDirectory(FileUtils.FtmTreeDataFilePath);
            return Path.Combine(mediaFolder, PersonProfilesFolder);
        }

        /// <summary>
        /// Constructs path to the profile image for a specific person.
        /// </summary>
        public static string ConstructMediaPath(long personId, string baseMediaFolder = null)
        {
            // One PNG per person, named by ID. Person 42 gives "...\Person Profiles\42.png".
            return Path.Combine(GetPersonProfileFolder(baseMediaFolder), $"{personId}.png");
        }
    }
}
