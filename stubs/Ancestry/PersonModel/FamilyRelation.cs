// Stand-in for the outside Ancestry.PersonModel library: a link from a person to a relative.
namespace Ancestry.PersonModel
{
    public class FamilyRelation
    {
        public FamilyRelationType Type { get; set; }
        public GID TargetGid { get; set; }
    }
}
