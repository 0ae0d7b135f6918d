using System;
using FTM.Shared.AlbumWalk.Interfaces;
using Newtonsoft.Json;
using TaldaTor.Shared.Interfaces;

namespace FTM.Shared.AlbumWalk.SerializationModels
{
    public class AWTapSpotMetadata : IAWTapSpotMetadata
    {
        public string Caption { get; set; }
        public string SoundFile { get; set; }
        public Guid? LinkedPersonGuid { get; set; }

        /// <summary>Resolved from LinkedPersonGuid when the story is loaded; not stored.</summary>
        [JsonIgnore]
        public IPerson LinkedPerson { get; set; }
    }
}
