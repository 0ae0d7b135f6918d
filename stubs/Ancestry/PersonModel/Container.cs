// Stand-in for the outside Ancestry.PersonModel library: a set of persons looked up by global id.
using System.Collections.Generic;

namespace Ancestry.PersonModel
{
    public class Container
    {
        private readonly Dictionary<GID, Person> _persons = new Dictionary<GID, Person>();

        public void AddPerson(Person person) => _persons[person.Gid] = person;

        /// <summary>The person with that id, or null (also for a null id).</summary>
        public Person GetPerson(GID gid) => gid != null && _persons.TryGetValue(gid, out var p) ? p : null;
    }
}
