using System.Collections.Generic;
using FTM.Shared.AlbumWalk.Interfaces;

namespace FTM.Shared.AlbumWalk.SerializationModels
{
    /// <summary>The story of a tap file: its texts and spots.</summary>
    public class AWTapFile : IAWTapFile
    {
        public string Title { get; set; }
        public string Transcription { get; set; }
        public List<AWTapSpot> Spots { get; set; } = new List<AWTapSpot>();

        IReadOnlyList<IAWTapSpot> IAWTapFile.Spots => Spots;
    }
}
