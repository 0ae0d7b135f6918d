namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Keeps the stored hash of a media file in step with the file on disk.</summary>
    public interface IMediaHashService
    {
        /// <summary>True when hashes are kept for this media.</summary>
        bool IsEnabled { get; }
        string CalculateFileHash();
        /// <summary>Recomputes the hash from the file and stores it.</summary>
        void UpdateFileHash();
        void SetFileHash(string fileHash);
        /// <summary>Marks the stored hash stale, to be recomputed later.</summary>
        void Postpone();
        void EnableCalculation();
        void DisableCalculation();
        void OnIsEnabledRequirementsChanged();
        /// <summary>True when the file at path has the stored hash.</summary>
        bool IsEqual(string path);
    }
}
