using System;
using System.Drawing;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The tree's settings: name/value rows of the Settings table. The typed properties read and
    /// write the row of the same name; a missing row reads as the type's empty value (null, 0).
    /// </summary>
    public interface IDbSettingsManager
    {
        /// <summary>Stores the value under the name (replacing an earlier one).</summary>
        void SetValue(string name, string value);

        /// <summary>False when no value is stored under the name.</summary>
        bool TryGetValue(string name, out string value);

        int HomePerson { get; set; }

        Sex HomePersonSex { get; set; }

        string HomePersonName { get; set; }

        /// <summary>Stored as PNG; null when none.</summary>
        Image HomePersonPicture { get; set; }

        int CurrentPerson { get; set; }

        int YourselfPerson { get; set; }

        /// <summary>The workspace the tree was last shown in.</summary>
        int LastVisitedWS { get; set; }

        /// <summary>Semicolon-separated ids of the recently used persons.</summary>
        string PersonsMru { get; set; }

        /// <summary>"1", "0" or empty (not chosen).</summary>
        string TreeVaultIncludeMedia { get; set; }

        string TreeVaultMediaStartSyncing { get; set; }

        string TreeVaultAutoBackup { get; set; }

        Uri LastFileLocationUri { get; set; }

        string LastMachine { get; set; }

        string LastTreeVaultLogin { get; set; }

        string TreeVaultAccount { get; set; }

        bool? TreeVaultDisplayIsOfflineNotification { get; set; }
    }
}
