/*
 * Maps relationship natures to fixed English labels; a nature without a case falls back to its
 * enum member name.
 */
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Texts of relationship natures.</summary>
    public static class RelationshipFormatInfo
    {
        public static string Format(RelationshipNature nature)
        {
            switch (nature)
            {
                case RelationshipNature.RelationshipKnown: return "Known relationship";
                case RelationshipNature.Unmarried: return "Unmarried partners";
                case RelationshipNature.Engaged: return "Engaged";
                case RelationshipNature.FriendShip: return "Friends";
                // Labels don't follow the member names: HouseholdRelative shows as "Partners",
                // Parents as "Co-parents" and FriendShip as "Friends".
                case RelationshipNature.HouseholdRelative: return "Partners";
                case RelationshipNature.Parents: return "Co-parents";
                case RelationshipNature.Spouse: return "Spouses";
                case RelationshipNature.Other: return "Other";
                default: return nature.ToString();
            }
        }
    }
}
