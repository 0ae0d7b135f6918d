// Stand-in for the outside Ancestry.PersonModel library: a person with its ids and relatives.
using System.Collections.Generic;

namespace Ancestry.PersonModel
{
    public class Person
    {
        public GID Gid { get; set; }
        public List<Identifier> Identifiers { get; } = new List<Identifier>();
        public List<FamilyRelation> Family { get; } = new List<FamilyRelation>();
    }
}
