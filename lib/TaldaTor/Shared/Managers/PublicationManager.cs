using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The publications (books, charts, reports) saved in a tree.</summary>
    public abstract class PublicationManager : Manager2<PublicationID, IPublication, PublicationData>
    {
        protected PublicationManager(MyCache<IPublication> cache) : base(cache)
        {
        }

        /// <summary>The short information of every publication, without loading them.</summary>
        public abstract IList<IPublicationShortInfo> GetAllInfo();

        /// <summary>The short information of a publication, or null.</summary>
        public abstract IPublicationShortInfo GetInfo(PublicationID id);

        /// <summary>The type of a publication, or null.</summary>
        public abstract string GetType(PublicationID id);
    }
}
