/*
 * Caches one FtmCroppedMedia for a person and rebuilds it only when the requested media or crop
 * shape differs, or when a clear is requested. A rebuild that replaces an earlier cached item, or
 * any clear, regenerates the cropped PNG if its hash no longer matches the crop shape's
 * CroppedFileHash. The new hash is then stored back into the crop shape. When the requested media
 * is not found in the MediaManager, the cropped file is deleted and the crop shape's hash cleared.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using FTM.Data.Commands;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
  internal class ProfilePhotoProcessor
  {
    private readonly MediaManager _mediaManager;
    private readonly PersonID _personId;
    private MediaID _originalMediaId;
    private ICropShape _cropShape;

    private FtmCroppedMedia _cachedCroppedPhoto;

    /// <summary>
    /// Returns null if anything throws. On the first call without clearCache nothing is written,
    /// because hadCachedPhoto is false and whatever file is already on disk is reused.
    /// </summary>
    public FtmCroppedMedia GetCroppedPhoto(ICropShape preferredCrop, MediaID preferredMediaId, BitmapSource imageSource, bool clearCache)
    {
      try
      {
        bool hadCachedPhoto = _cachedCroppedPhoto != null;
        if (preferredMediaId != _originalMediaId)
        {
          _originalMediaId = preferredMediaId;
          _cachedCroppedPhoto = null;
        }
        // The cache is dropped when the stored shape is not equal to the requested one, when a
        // shape arrives where none was stored, or when clearCache is set.
        if (!_cropShape?.Equals(preferredCrop) == true ||
            _cropShape == null && preferredCrop != null ||
            clearCache)
        {
          _cropShape = preferredCrop;
          _cachedCroppedPhoto = null;
        }

        var original = _mediaManager.Get(_originalMediaId);
        var filename = original?.Filename;
        if (original is IMediaServiceContainer mediaWithHashServices && File.Exists(filename))
        {
          mediaWithHashServices.GetHashService()?.EnableCalculation();
        }

        if (_cachedCroppedPhoto == null)
        {
          _cachedCroppedPhoto = new FtmCroppedMedia(original, _cropShape, _personId);
          if (hadCachedPhoto ||  clearCache)
          {
            if (original != null)
            {
              // Regeneration is skipped when the file picked by the constructor already has the
              // hash recorded in the crop shape.
              if (_cachedCroppedPhoto.FileHash != _cropShape?.CroppedFileHash)
              {
                var hash = _cachedCroppedPhoto.CreateCroppedMedia(imageSource);
                if (_cropShape != null)
                {
                  _cropShape.CroppedFileHash = hash;
                }
              }
            }
          }
        }

        // This runs on every call, cached or not, so a vanished media item always removes the
        // person's PNG, without undo.
        if (original == null)
        {
          _cachedCroppedPhoto.RemoveCroppedMedia(false);
          if (_cachedCroppedPhoto.CropShape != null)
          {
            _cachedCroppedPhoto.CropShape.CroppedFileHash = null;
          }
        }
        return _cachedCroppedPhoto;

      }
      catch (Exception)
      {
       return null;
      }

    }

    public ProfilePhotoProcessor(
      MediaManager mediaManager,
      PersonID personId,
      MediaID originalId, 
      ICropShape cropShape)
    {
      _mediaManager = mediaManager;
      _personId = personId;
      _originalMediaId = originalId;
      _cropShape = cropShape;
    }

    /// <summary>
    /// Undoably deletes the file of a created cached item and drops the cache.
    /// </summary>
    private void RemoveCachedPhoto()
    {
      if (_cachedCroppedPhoto == null) return;
      if (_cachedCroppedPhoto.IsCreated)
      {
        _cachedCroppedPhoto.RemoveCroppedMedia(true);
      }
      _cachedCroppedPhoto = null;
    }
  }
}
