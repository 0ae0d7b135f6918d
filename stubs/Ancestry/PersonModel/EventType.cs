// Stand-in for the outside Ancestry.PersonModel library: kinds of events (LDS ordinances among them).
namespace Ancestry.PersonModel
{
    public enum EventType
    {
        Unknown,
        Birth,
        Death,
        Marriage,
        Baptism,
        Confirmation,
        Initiatory,
        Endowment,
        SealingToParents,
        SealingToSpouse
    }
}
