/*
 * Person ids ordered by the given comparer, sorted once in the constructor; ids added later
 * through List methods are not re-sorted.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Person ids kept sorted by a comparer.</summary>
    public class PersonList : List<PersonID>
    {
        public PersonList(IEnumerable<PersonID> ids, IComparer<PersonID> comparer) : base(ids)
        {
            Comparer = comparer;
            Sort(comparer);
        }

        public IComparer<PersonID> Comparer { get; }
    }
}
