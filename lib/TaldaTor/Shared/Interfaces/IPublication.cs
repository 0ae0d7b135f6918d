using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A stored publication with its content.</summary>
    public interface IPublication : IPublicationInfo, IIdentifiable<PublicationID>, IEquatable<IPublication>
    {
        string Xml { get; set; }
    }
}
