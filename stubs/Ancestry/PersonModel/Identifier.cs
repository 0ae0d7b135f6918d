// Stand-in for the outside Ancestry.PersonModel library: an external identifier of a person.
namespace Ancestry.PersonModel
{
    public class Identifier
    {
        public IdentifierType Type { get; set; }
        public string Value { get; set; }
    }
}
