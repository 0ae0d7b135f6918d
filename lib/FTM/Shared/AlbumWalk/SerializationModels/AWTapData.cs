using FTM.Shared.AlbumWalk.Interfaces;

namespace FTM.Shared.AlbumWalk.SerializationModels
{
    /// <summary>What a tap file holds (stored as JSON): the story and its background image.</summary>
    public class AWTapData : IAWTapData
    {
        public AWTapFile TapFile { get; set; } = new AWTapFile();

        /// <summary>File name of the background image (its extension is kept for the working copy).</summary>
        public string ImageName { get; set; }

        /// <summary>The background image's bytes, base64.</summary>
        public string ImageData { get; set; }

        IAWTapFile IAWTapData.TapFile => TapFile;
    }
}
