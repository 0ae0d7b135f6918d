using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>Publication summaries, read without their content.</summary>
    public interface IPublicationInfoManager
    {
        /// <summary>The summaries of all publications, in id order.</summary>
        IEnumerable<IPublicationShortInfo> EnumeratePublicationShortInfo();

        /// <summary>The publication's summary, or null.</summary>
        IPublicationShortInfo GetPublicationShortInfo(PublicationID id);

        /// <summary>The publication's type, or null.</summary>
        string GetType(PublicationID id);
    }
}
