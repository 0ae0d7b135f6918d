using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The citations of an owner (a fact, a person, a source) or of the whole tree.</summary>
    public abstract class CitationManager : Manager2<SourceID, ICitation, CitationData>
    {
        /// <param name="cache">The cache of citations, or null for none.</param>
        protected CitationManager(MyCache<ICitation> cache) : base(cache)
        {
        }

        /// <summary>The stored citation equal to <paramref name="testCitation"/> (same source, text, location, address), or null.</summary>
        public abstract ICitation FindCitation(ICitation testCitation);

        /// <summary>The citations that belong to the owner, also those reached through its parts.</summary>
        public abstract IEnumerable<ICitation> GetAssociatedCitations();
    }
}
