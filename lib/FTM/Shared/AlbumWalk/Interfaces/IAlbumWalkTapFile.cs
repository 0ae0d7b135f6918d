using System;
using TaldaTor.Shared.Interfaces;

namespace FTM.Shared.AlbumWalk.Interfaces
{
    /// <summary>An open tap (album-walk story) file: a background image with spots, saved as one file.</summary>
    public interface IAlbumWalkTapFile : IDisposable
    {
        /// <summary>False once disposed or when the file is gone.</summary>
        bool IsValid { get; }

        IAWTapData TapData { get; }

        /// <summary>A working copy of the story's background image on disk.</summary>
        string ImageFilePath { get; }

        bool HasBackup { get; }

        /// <summary>Keeps a copy of the current background image, to be restored later.</summary>
        void CreateBackup();

        /// <summary>Puts the backed-up image back into the story (the backup stays).</summary>
        void RestoreBackup();

        void RemoveBackup();

        /// <summary>Writes the story (spots, links, texts) to the tap file.</summary>
        void SaveStory();

        /// <summary>Writes the working copy of the image into the tap file.</summary>
        void SaveStoryImageFile();

        /// <summary>registerChange: report the change to the spot change aggregator (undo history).</summary>
        void SetStorySpotCenter(string spotId, string center, bool registerChange);

        void SetStorySpotRadius(string spotId, double radius, bool registerChange);

        void SetStorySpotLinkedPerson(string spotId, IPerson person, bool registerChange);
    }
}
