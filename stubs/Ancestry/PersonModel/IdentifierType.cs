// Stand-in for the outside Ancestry.PersonModel library: where an external identifier comes from.
namespace Ancestry.PersonModel
{
    public enum IdentifierType
    {
        Unknown,
        Ancestry,
        FamilySearch
    }
}
