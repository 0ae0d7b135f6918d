/*
 * Wraps a source media item, plus an optional crop shape, as one person's profile picture. Most
 * metadata reads and writes pass straight through to the source, and with no source the getters
 * return null or default values and the setters do nothing. The constructor chooses the file
 * behind the wrapper: this person's saved profile file when a crop shape is given and that file
 * exists, otherwise the whole source picture. CreateCroppedMedia writes a cropped copy into the
 * person profile folder and records its filename, thumbnail and MD5 hash. RemoveCroppedMedia
 * deletes that copy, and the Is… properties compare the current state with the crop shape's
 * recorded size and hash.
 */
using FTM.Shared.Commands;
using FTM.Data.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using FTM.Shared;
using System.Windows;
using SharedFTMSecure;

namespace FTM.Data
{
  public class FtmCroppedMedia: IMedia, IFtmCroppedMedia
  {
    /// <summary>
    /// Set only by InitThumbnailWholePicture, so it is true only when the wrapper shows the
    /// uncropped source picture.
    /// </summary>
    private bool _hasThumbnail;
    public MediaID ID { get { return SourceMedia?.ID ?? default(MediaID); } }

    public IList<string> Categories { get { return SourceMedia?.Categories; } }

    public MediaID PID { get { return SourceMedia?.PID ?? default(MediaID); } }

    public string Filename { get; set; }

    public Image Thumbnail { get; set; }

    public string FileHash { get; set; }

    public IMedia Parent { get { return SourceMedia?.Parent; } }

    public IList<IMedia> ChildMedia { get { return SourceMedia?.ChildMedia; } }

    public FileTypeEnum FileType { get { return SourceMedia?.FileType ?? default(FileTypeEnum); } }

    public DateTime FileModifiedTime { get; set; }

    public string Caption { get { return SourceMedia?.Caption; } set { if (SourceMedia != null) { SourceMedia.Caption = value; } } }

    public string Date { get { return SourceMedia?.Date; } set { if (SourceMedia != null) { SourceMedia.Date = value; } } }

    public string Description { get { return SourceMedia?.Description; } set { if (SourceMedia != null) { SourceMedia.Description = value; } } }

    public string Type { get { return SourceMedia?.Type; } set { if (SourceMedia != null) { SourceMedia.Type = value; } } }

    /// <summary>
    /// True only on the whole-picture path when neither the source file nor this wrapper's file
    /// exists on disk, leaving just the thumbnail.
    /// </summary>
    public bool HasThumbnailOnly { get { return _hasThumbnail && !File.Exists(SourceMedia.Filename) && !File.Exists(Filename); } }

    public bool IsPrivate { get { return SourceMedia?.IsPrivate ?? false; } set { if (SourceMedia != null) { SourceMedia.IsPrivate = value; } } }

    public long? WatermarkId { get { return SourceMedia?.WatermarkId; } set { if (SourceMedia != null) { SourceMedia.WatermarkId = value; } } }

    public NoteManager Notes { get { return SourceMedia?.Notes; } }

    /// <summary>
    /// With no source media the constructor leaves Filename empty, so IsCreated and therefore this
    /// are false.
    /// </summary>
    public bool IsValid => (SourceMedia?.IsValid ?? true) && IsCreated;

    public bool IsFolder { get; }

    public int ParentId { get; set; } = int.MinValue;
    public IMediaBackuper Backuper => SourceMedia?.Backuper;
    public IMedia SourceMedia { get; }
    public ICropShape CropShape { get; }
    /// <summary>
    /// Cast to int to build this person's profile file path through
    /// PersonProfilesUtil.ConstructMediaPath.
    /// </summary>
    PersonID PersonId { get; }

    /// <summary>
    /// Constructed to process associated person images.
    /// </summary>
    /// <param name="media"></param>
    /// <param name="cropShape">rectangle, which isn't cropped, when value == null</param>
    /// <param name="personId"></param>
    public FtmCroppedMedia(IMedia media, ICropShape cropShape, PersonID personId)
    {
      this.SourceMedia = media;
      this.CropShape = cropShape;
      this.PersonId = personId;
      if (SourceMedia == null)
      {
        Filename = string.Empty;
        Thumbnail = null;
        FileHash = null;
        return;
      }

      // A missing source thumbnail is built from the source file and stored back on the source,
      // and hash calculation is enabled on services that support it.
      if (SourceMedia.Thumbnail == null)
      {
        SourceMedia.Thumbnail = ImageUtils.CreateThumbnail(SourceMedia.Filename) as Image;
        if (SourceMedia is IMediaServiceContainer mediaServiceContainer)
        {
          mediaServiceContainer.GetHashService()?.EnableCalculation();
        }
      }

      if (cropShape == null)
      {
        InitThumbnailWholePicture();
      }
      else
      {
        // A crop shape means a previously saved profile file for this person may exist, and that
        // file takes priority over the source picture.
        var personProfileMediaPath = PersonProfilesUtil.ConstructMediaPath((int)PersonId);
        if (File.Exists(personProfileMediaPath))
        {
          Filename = personProfileMediaPath;
          Thumbnail = ImageUtils.CreateThumbnail(personProfileMediaPath) as Image;
          FileHash = HashUtil.GetFileMd5(personProfileMediaPath);
        }
        else if (SourceMedia.Thumbnail != null)
        {
          InitThumbnailWholePicture();
        }
        else
        {
          Filename = string.Empty;
          Thumbnail = null;
          FileHash = null;
        }
      }
    }

    /// <summary>
    /// Points the wrapper at the uncropped source, enabling hash calculation before the source
    /// FileHash is read.
    /// </summary>
    private void InitThumbnailWholePicture()
    {
      Filename = SourceMedia.Filename;
      Thumbnail = SourceMedia.Thumbnail;
      if (SourceMedia is IMediaServiceContainer mediaServiceContainer)
      {
        mediaServiceContainer.GetHashService()?.EnableCalculation();
      }
      FileHash = SourceMedia.FileHash;
      _hasThumbnail = true;
    }

    /// <summary>
    /// Returns the hash of the file now backing the wrapper, or null on failure. With no crop shape
    /// nothing is written and the source file's hash is returned; otherwise the crop is saved into
    /// the profile folder first.
    /// </summary>
    public string CreateCroppedMedia(object image)
    {
      if (!(SourceMedia?.IsValid == true))
      {
        return null;
      }

      if (!FileUtils.Exists(SourceMedia.Filename))
      {
        return null;
      }

      if (CropShape == null)
      {
        Filename = SourceMedia.Filename;
        Thumbnail = SourceMedia.Thumbnail ?? ImageUtils.CreateThumbnail(SourceMedia.Filename) as Image;
        return SourceMedia.FileHash;
      }

      // Only rectangle crops can be saved, so any other ICropShape type makes the method return
      // null.
      var rect = CropShape as CropRect;
      if (rect == null)
      {
        return null;
      }

      if (!TryCreatePersonProfileFolder())
      {
        return null;
      }

      var personPath = PersonProfilesUtil.ConstructMediaPath((int)PersonId);

      bool status;
      // A null image crops from the source file on disk; otherwise the given image object is
      // cropped.
      if (image == null)
      {
        status = ImageUtils.SaveProfilePicture(SourceMedia.Filename, personPath, (Rect)rect);
      }
      else
      {
        status = ImageUtils.SaveProfilePicture(image, personPath, (Rect)rect);
      }

      // On a failed save, Filename, Thumbnail and FileHash keep their previous values.
      if (!status)
      {
        return null;
      }

      Filename = personPath;
      Thumbnail = ImageUtils.CreateThumbnail(personPath) as Image;

      FileHash = HashUtil.GetFileMd5(personPath);
      return FileHash;
    }

    public void RemoveCroppedMedia(bool undoable)
    {
      try
      {
        var personProfileMediaPath = PersonProfilesUtil.ConstructMediaPath((int)PersonId);
        if (!File.Exists(personProfileMediaPath))
        {
          return;
        }

        // The undoable path moves the file to temp through a command, with notifications switched
        // off during Execute and the previous flag value put back afterwards.
        if (undoable)
        {
          var noSendNotification = CommandManager.Current.DoNoSendNotification;
          CommandManager.Current.DoNoSendNotification = true;
          CommandManager.Current.Execute(new CommandDeleteFilesToTemp(new[] { personProfileMediaPath }));
          CommandManager.Current.DoNoSendNotification = noSendNotification;
        }
        else
        {
          File.Delete(personProfileMediaPath);
        }
        // An empty Filename makes IsCreated false; FileHash is left unchanged.
        Filename = string.Empty;
        Thumbnail = null;
      }
      catch (Exception)
      {
        // Any exception is swallowed here and only asserted in debug builds.
        Debug.Assert(false, "Removing person profile failed");
      }
    }

    /// <summary>
    /// Reports failure as false instead of throwing, which lets CreateCroppedMedia return null.
    /// </summary>
    private static bool TryCreatePersonProfileFolder()
    {
      try
      {
        var dir = new DirectoryInfo(PersonProfilesUtil.PersonProfilesDirectory);
        if (!dir.Exists)
        {
          dir.Create();
        }
        return true;
      }
      catch
      {
        Debug.Assert(false, "Creating person profiles folder failed");
        return false;
      }
    }

    /// <summary>
    /// True whenever the profile file does not back the wrapper, for example after
    /// InitThumbnailWholePicture or when Filename is empty.
    /// </summary>
    public bool IsNotOriginal => Filename != PersonProfilesUtil.ConstructMediaPath((int)PersonId);

    public bool IsCreated => !String.IsNullOrEmpty(Filename);

    public bool IsImageSizeChanged
    {
      get
      {
        try
        {
          using (var bitmap = new Bitmap(SourceMedia.Filename))
          {
            // An 800x600 file with a recorded 800x600 crop gives false, and 1024x768 gives true. A
            // null CropShape compares each side against null, so the result is true.
            if (bitmap.Width != CropShape?.ImageWidthPixels || bitmap.Height != CropShape?.ImageHeightPixels)
            {
              return true;
            }

            return false;
          }
        }
        catch
        {
          //file not exists?
        }
        // A file that cannot be opened as a bitmap counts as changed.
        return true;
      }
    }

    public bool IsOriginalImageChanged
    {
      get
      {
        if (SourceMedia != null)
        {
          // With no CropShape this compares against null, so it is true unless the source hash is
          // also null.
          return SourceMedia.FileHash != CropShape?.OriginalFileHash;
        }
        return true;
      }
    }

    public void MediaFileContentChanged() => SourceMedia?.MediaFileContentChanged();
    public void MediaItemUpdateCreationDateToNowUtc() => SourceMedia?.MediaItemUpdateCreationDateToNowUtc();
  }
}
