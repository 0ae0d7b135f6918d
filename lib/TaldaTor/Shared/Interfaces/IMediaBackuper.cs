namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Keeps a backup of a media file's original before it is edited.</summary>
    public interface IMediaBackuper
    {
        bool IsNeedDeleteMediaBackupFile { get; set; }
        void CreateBackup(bool fileOnly = false);
        void DeleteBackup(bool fileOnly = false);
        string GetBackupPath();
        bool IsBackupExists();
        string GetTempFilePath();
    }
}
