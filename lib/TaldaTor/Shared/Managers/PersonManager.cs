using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The people of a tree, by record number (a negative number is the also-known-as view of the person).</summary>
    public abstract class PersonManager : Manager2IntegralID<IPerson, PersonData>
    {
        /// <param name="useCache">Keep each person object built (one per id) until it is deleted or the cache is flushed.</param>
        protected PersonManager(bool useCache)
            : base(useCache ? new MyCache<int, IPerson>(MyCache<int, IPerson>.DefaultCapacity) : null)
        {
        }

        /// <summary>The person with this id, or null.</summary>
        public IPerson Get(PersonID id) => base.Get((int)id);

        protected override bool TryGetID(IPerson item, out int id)
        {
            id = (int)item.ID;
            return true;
        }
    }
}
