using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Every citation of a tree, linked or not.</summary>
    public abstract class GeneralCitationManager : CitationManager
    {
        protected GeneralCitationManager(MyCache<ICitation> cache) : base(cache)
        {
        }

        /// <summary>The citations that are linked to nothing.</summary>
        public abstract IEnumerable<ICitation> GetUnlinkedCitations(SourceListFilterType filterType);

        /// <summary>The citation as it is linked to each object that cites it.</summary>
        public abstract IEnumerable<ICitation> GetReferences(ICitation citation);
    }
}
