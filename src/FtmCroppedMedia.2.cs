/*
 * Wraps a source media item together with an optional crop shape for one person. Caption, date,
 * type, privacy and similar metadata are read from and written to the source, while this object
 * keeps its own filename, thumbnail and hash. The constructor decides which file stands for the
 * person. With no crop it is the whole source picture. With a crop it is an existing per-person
 * PNG, falling back to the whole picture. CreateCroppedMedia writes that PNG and
 * RemoveCroppedMedia deletes it. A non-empty Filename is what IsCreated and IsValid depend on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using FTM.Data.Commands;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using SharedFTMSecure;
using Rect = System.Windows.Rect;

namespace FTM.Data
{
  public class FtmCroppedMedia : IFtmCroppedMedia
  {
    /// <summary>
    /// Set true only in InitThumbnailWholePicture, when the whole source picture is taken as this
    /// item's image. HasThumbnailOnly reads it.
    /// </summary>
    private bool _hasThumbnail;

    #region Public Properties and Accessors

    #region IIdentifiable Members

    public MediaID ID
    {
      // With no source media the ID falls back to the default MediaID, as PID does below.
      get { return SourceMedia?.ID ?? default(MediaID); }
    }

    #endregion IIdentifiable Members

    #region ICategorized Members

    public IList<string> Categories
    {
      get { return SourceMedia?.Categories; }
    }
    
    public MediaID PID
    {
      get { return SourceMedia?.PID ?? default(MediaID); }
    }

    #endregion ICategorized Members

    #region IMedia Members

    public string Filename { get; set; }
    public Image Thumbnail { get; set; }
    public string FileHash { get; set; }

    public DateTime FileModifiedTime { get; set; }

    public string Caption
    {
      get
      {
        return SourceMedia?.Caption;
      }
      set
      {
        // As in every setter here, a write on an instance without source media is dropped
        // silently.
        if (SourceMedia == null) return;
        SourceMedia.Caption = value;
      }
    }
    
    public string Date
    {
      get
      {
        return SourceMedia?.Date;
      }
      set
      {
        if (SourceMedia == null) return;
        SourceMedia.Date = value;
      }
    }

    public string Description
    {
      get
      {
        return SourceMedia?.Description;
      }
      set
      {
        if (SourceMedia == null) return;
        SourceMedia.Description = value;
      }
    }

    public string Type
    {
      get
      {
        return SourceMedia?.Type;
      }
      set
      {
        if (SourceMedia == null) return;
        SourceMedia.Type = value;
      }
    }

    public bool HasThumbnailOnly
    {
      // True when the whole-picture path was taken but neither the source file nor this item's
      // file exists on disk, so only the thumbnail remains.
      get { return _hasThumbnail && !File.Exists(SourceMedia.Filename) && !File.Exists(Filename); }
    }

    public bool IsPrivate
    {
      get
      {
        return SourceMedia?.IsPrivate ?? false;
      }
      set
      {
        if (SourceMedia == null) return;
        SourceMedia.IsPrivate = value;
      }
    }
    
    public long? WatermarkId
    {
      get
      {
        return SourceMedia?.WatermarkId;
      }
      set
      {
        if (SourceMedia == null) return;
        SourceMedia.WatermarkId = value;
      }
    }

    public bool IsValid
    {
      get
      {
        // A missing source counts as valid on its own. The result then rests on IsCreated, which
        // the constructor makes false by emptying Filename in that case.
        return (SourceMedia?.IsValid ?? true) && IsCreated;
      }
    }

    public IMediaBackuper Backuper
    {
      get
      {
        return SourceMedia?.Backuper;
      }
    }

    #endregion IMedia Members

    public IMedia SourceMedia { get; }

    public ICropShape CropShape { get; }

    private PersonID PersonId { get; }

    public FtmCroppedMedia(IMedia media, ICropShape cropShape, PersonID personId)
    {
      SourceMedia = media;
      CropShape = cropShape;
      PersonId = personId;

      if (SourceMedia == null)
      {
        Filename = string.Empty;
        Thumbnail = null;
        FileHash = null;
        return;
      }
      // A source without a thumbnail gets one generated and stored on the source itself. Hash
      // calculation is also switched on for sources that offer a hash service.
      if (SourceMedia.Thumbnail == null)
      {
        SourceMedia.Thumbnail = ImageUtils.CreateThumbnail(SourceMedia.Filename) as Image;
        if (SourceMedia is IMediaServiceContainer mediaWithHashServices)
        {
          mediaWithHashServices.GetHashService()?.EnableCalculation();
        }
      }
      if (CropShape == null)
      {
        InitThumbnailWholePicture();
        return;
      }

      // Cropped case: the person's PNG (for person 42, Person Profiles\42.png under the media
      // folder) is used if it already exists. Otherwise the whole picture stands in when the
      // source has a thumbnail.
      string personFile = PersonProfilesUtil.ConstructMediaPath((int)PersonId);
      if (File.Exists(personFile))
      {
        Filename = personFile;
        Thumbnail = ImageUtils.CreateThumbnail(personFile) as Image;
        FileHash = HashUtil.GetFileMd5(personFile);
      }
      else if (SourceMedia.Thumbnail != null)
      {
        InitThumbnailWholePicture();
      }
      else
      {
        // With no crop file and no thumbnail the item stays uncreated, so IsCreated and IsValid
        // are false.
        Filename = string.Empty;
        Thumbnail = null;
        FileHash = null;
      }
    }

    /// <summary>
    /// Points this item at the whole source picture, reusing the source's filename, thumbnail and
    /// hash.
    /// </summary>
    private void InitThumbnailWholePicture()
    {
      Filename = SourceMedia.Filename;
      Thumbnail = SourceMedia.Thumbnail;
      
      // Hash calculation is enabled just before the source's FileHash is read.
      if (SourceMedia is IMediaServiceContainer mediaWithHashServices)
      {
        mediaWithHashServices.GetHashService()?.EnableCalculation();
      }
      
      FileHash = SourceMedia.FileHash;
      _hasThumbnail = true;
    }

    /// <summary>
    /// Returns the hash of the file that now stands for this item. It returns null when the source
    /// is invalid, its file is missing, the crop is not a CropRect, the profile folder can't be
    /// made, or saving fails. With a non-null image the crop is cut from that image, otherwise from
    /// the source file.
    /// </summary>
    public string CreateCroppedMedia(ImageSource image)
    {
      if (SourceMedia?.IsValid != true)
      {
        return null;
      }
      
      if (!FileUtils.Exists(SourceMedia.Filename))
      {
        return null;
      }

      // Without a crop nothing is written: the source file itself is used and its hash returned.
      if (CropShape == null)
      {
        Filename = SourceMedia.Filename;
        Thumbnail = SourceMedia.Thumbnail ?? ImageUtils.CreateThumbnail(SourceMedia.Filename) as Image;
        return SourceMedia.FileHash;
      }
      CropRect cropRect = CropShape as CropRect;
      if (cropRect == null) return null;

      if (!TryCreatePersonProfileFolder()) return null;

      string filename = PersonProfilesUtil.ConstructMediaPath((int)PersonId);
      var hasSaved = image == null ?
        ImageUtils.SaveProfilePicture(SourceMedia.Filename, filename, (Rect)cropRect) :
        ImageUtils.SaveProfilePicture(image, filename, (Rect)cropRect);

      // Filename, Thumbnail and FileHash change only after a successful save, so a failure leaves
      // the previous state.
      if (!hasSaved) return null;
      Filename = filename;
      Thumbnail = ImageUtils.CreateThumbnail(filename) as Image;
      FileHash = HashUtil.GetFileMd5(filename);
      return FileHash;
    }
    
    /// <summary>
    /// Deletes the person's PNG if present and clears Filename and Thumbnail, which makes IsCreated
    /// false. FileHash is left as it was, and any exception is swallowed.
    /// </summary>
    public void RemoveCroppedMedia(bool undoable)
    {
      try
      {
        var path = PersonProfilesUtil.ConstructMediaPath((int)PersonId);
        if (!File.Exists(path)) return;

        if (undoable)
        {
          // Notifications are suppressed only around this delete, and the previous setting is
          // restored afterwards.
          bool doNoSend = CommandManager.Current.DoNoSendNotification;
          CommandManager.Current.DoNoSendNotification = true;

          CommandManager.Current.Execute(new CommandDeleteFilesToTemp(new []{ path }));

          CommandManager.Current.DoNoSendNotification = doNoSend;
        }
        else
        {
          File.Delete(path);
        }

        Filename = string.Empty;
        Thumbnail = null;
      }
      catch (Exception)
      {
        // ignored
      }
    }

    /// <summary>
    /// Creates the profile folder when needed and returns false on any failure, letting
    /// CreateCroppedMedia give up with null.
    /// </summary>
    private static bool TryCreatePersonProfileFolder()
    {
      try
      {
        DirectoryInfo info = new DirectoryInfo(PersonProfilesUtil.PersonProfilesDirectory);
        if (!info.Exists)
        {
          info.Create();
        }
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// True whenever Filename is anything but the person's PNG path, such as the whole source
    /// picture or an empty Filename.
    /// </summary>
    public bool IsNotOriginal
    {
      get { return Filename != PersonProfilesUtil.ConstructMediaPath((int)PersonId); }
    }

    public bool IsCreated
    {
      get { return !string.IsNullOrEmpty(Filename); }
    }

    /// <summary>
    /// Compares the source file's pixel size with the size recorded in the crop shape. A missing
    /// crop shape, a null source or an unreadable file all yield true.
    /// </summary>
    public bool IsImageSizeChanged
    {
      get
      {
        try
        {
          using (var bmp = new Bitmap(SourceMedia.Filename))
          {
            return bmp.Width != CropShape?.ImageWidthPixels ||
                   bmp.Height != CropShape?.ImageHeightPixels;
          }
        }
        catch
        {
          return true;
        }
      }
    }

    /// <summary>
    /// A null source, or a source hash that differs from the crop shape's recorded original hash,
    /// counts as changed. With no crop shape the hash is compared against null.
    /// </summary>
    public bool IsOriginalImageChanged
    {
      get
      {
        return 
          SourceMedia == null || 
          SourceMedia.FileHash != CropShape?.OriginalFileHash;
      }
    }

    public void MediaFileContentChanged()
    {
      SourceMedia?.MediaFileContentChanged();
    }

    public void MediaItemUpdateCreationDateToNowUtc()
    {
      SourceMedia?.MediaItemUpdateCreationDateToNowUtc();
    }

    #endregion
  }
}
