// Stand-in for the outside Ancestry.PersonModel library: an event of a person, optionally aimed at another person.
namespace Ancestry.PersonModel
{
    public class Event
    {
        public EventType Type { get; set; }
        public string Title { get; set; }
        public GID TargetGid { get; set; }
        /// <summary>Lower value = preferred; null when unranked.</summary>
        public int? Priority { get; set; }
    }
}
