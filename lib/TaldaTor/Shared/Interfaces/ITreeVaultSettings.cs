using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The per-tree settings of the TreeVault backup: account, auto-backup, media and the last place the file was synced from.</summary>
    public interface ITreeVaultSettings
    {
        /// <summary>null while the user never chose.</summary>
        bool? TreeVaultIncludeMedia { get; set; }
        bool TreeVaultMediaStartSyncing { get; set; }
        /// <summary>null while the tree was never saved to TreeVault.</summary>
        bool? TreeVaultAutoBackup { get; set; }
        Uri LastFileLocationURI { get; set; }
        string LastMachine { get; set; }
        string LastTreeVaultLogin { get; set; }
        string TreeVaultAccount { get; set; }
        bool TreeVaultDisplayIsOfflineNotification { get; set; }
        long? TotalMediaSize { get; set; }
        bool TotalMediaSizeValidityFlag { get; }

        /// <summary>Forgets the auto-backup choice, as if the tree had never been saved to TreeVault.</summary>
        void ResetTreeVaultAutoBackup();
    }
}
