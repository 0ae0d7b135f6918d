namespace TaldaTor.Shared
{
    /// <summary>
    /// The part of a picture chosen as a person's profile photo, with the size and hash of the picture
    /// it was chosen on and the hash of the cropped file made from it.
    /// </summary>
    public interface ICropShape
    {
        int ImageWidthPixels { get; }
        int ImageHeightPixels { get; }
        string OriginalFileHash { get; }
        string CroppedFileHash { get; set; }
    }
}
