using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A publication's summary with its dates.</summary>
    public interface IPublicationInfo : IPublicationShortInfo
    {
        DateTime CreateDate { get; }
        DateTime ModifyDate { get; }
    }
}
