// Stand-in for the outside Ancestry.PersonModel library: how a relative is related to a person.
namespace Ancestry.PersonModel
{
    public enum FamilyRelationType
    {
        Unknown,
        Spouse,
        Father,
        Mother,
        ChildBiological,
        ChildAdoptive,
        ChildStep,
        ChildFoster
    }
}
