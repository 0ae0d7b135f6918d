/*
 * Keeps one cropped profile photo for a person, rebuilding it when the chosen media or crop shape
 * changes or a clearCache request arrives. GetCroppedPhoto compares its arguments with the stored
 * media ID and crop shape, drops the cached FtmCroppedMedia when either differs, looks the media
 * up through the media manager, and builds a new cropped object when none is cached. The cropped
 * file is written only when the hash stored on the crop shape no longer matches, and the shape
 * then carries the new hash. Any exception returns null.
 */
using System.IO;
using FTM.Data.Bridge;
using static FTM.Data.Utils;

namespace FTM.Data
{
    /// <summary>
    /// Processes the profile photo
    /// </summary>
    internal class ProfilePhotoProcessor
    {
        private readonly TaldaTor.Shared.MediaManager _mediaManager;
        private readonly TaldaTor.Shared.Interfaces.PersonID _personId;
        private TaldaTor.Shared.Interfaces.MediaID _originalMediaId;
        private TaldaTor.Shared.ICropShape _cropShape;
        private FtmCroppedMedia _cachedCroppedPhoto;

        /// <summary>
        /// Trim
        /// </summary>
        public FtmCroppedMedia GetCroppedPhoto(TaldaTor.Shared.ICropShape preferredCrop, TaldaTor.Shared.Interfaces.MediaID preferredMediaId, object imageSource, bool clearCache)
        {
            try
            {
                // Taken before any invalidation, so it records whether a photo existed before this
                // call. Example: a first call with clearCache false builds the cropped object but
                // never runs CreateCroppedMedia; a later call with a new crop finds this true and
                // writes the file.
                bool isPhotoCached = _cachedCroppedPhoto != null;

                // check change of media
                if (preferredMediaId != _originalMediaId)
                {
                    _originalMediaId = preferredMediaId;
                    _cachedCroppedPhoto = null;
                }

                // check change of crop shape or enforced remaking
                if (((_cropShape?.Equals(preferredCrop) == false) || (_cropShape == null && preferredCrop != null)) || clearCache)
                {
                    _cropShape = preferredCrop;
                    _cachedCroppedPhoto = null;
                }

                TaldaTor.Shared.Interfaces.IMedia originalMedia = _mediaManager.Get(_originalMediaId);
                string originalPath = originalMedia?.Filename;

                TaldaTor.Shared.Interfaces.IMediaServiceContainer msc = originalMedia as TaldaTor.Shared.Interfaces.IMediaServiceContainer;
                // Hash calculation is switched on only for media that expose services and whose
                // file exists on disk.
                if ((msc != null) && File.Exists(originalPath))
                {
                    var service = msc.GetHashService();
                    if (service != null)
                    {
                        service.EnableCalculation();
                    }
                }

                // not cached yet
                if (_cachedCroppedPhoto == null)
                {
                    _cachedCroppedPhoto = new FtmCroppedMedia(originalMedia, _cropShape, _personId);
                    if (((isPhotoCached) || clearCache) && originalMedia != null)
                    {
						if (_cachedCroppedPhoto.FileHash != _cropShape?.CroppedFileHash)
						{
							string hash = _cachedCroppedPhoto.CreateCroppedMedia(imageSource);
							if (_cropShape != null)
							{
								_cropShape.CroppedFileHash = hash;
							}
						}
					}
                }

                // A media ID the manager cannot resolve leaves originalMedia null; the cropped
                // file is then removed while the cached object is still returned.
                if (originalMedia == null)
                {
                    _cachedCroppedPhoto.RemoveCroppedMedia(false);

                    // If the image is removed, the hash value of the crop should be removed as well
                    if (_cachedCroppedPhoto.CropShape != null)
                        _cachedCroppedPhoto.CropShape.CroppedFileHash = null;
                }

                return _cachedCroppedPhoto;
            }
            catch (System.Exception)
            {
                // unable to trim
                return null;
            }
        }

        /// <summary> Constructor
        /// </summary>
        public ProfilePhotoProcessor(TaldaTor.Shared.MediaManager mediaManager, TaldaTor.Shared.Interfaces.PersonID personId, TaldaTor.Shared.Interfaces.MediaID originalId, TaldaTor.Shared.ICropShape cropShape)
        {
            _mediaManager = mediaManager;
            _personId = personId;

            // update fields first time
            _originalMediaId = originalId;
            _cropShape = cropShape;
        }

        /// <summary>
        /// Clears the photo - removes it from file system and resets values
        /// </summary>
        private void RemoveCachedPhoto()
        {
            if (_cachedCroppedPhoto == null)
            {
                return;
            }

            // Deletes the file only when it was created, then drops the cache so the next
            // GetCroppedPhoto builds a new object.
            if (_cachedCroppedPhoto.IsCreated)
            {
                _cachedCroppedPhoto.RemoveCroppedMedia(true);
            }

            _cachedCroppedPhoto = null;
        }
    }
}
