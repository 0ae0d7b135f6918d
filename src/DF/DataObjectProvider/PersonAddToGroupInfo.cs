using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.DF.DataObjectProvider
{
    /// <summary>A person to be added to a group, in the given role (e.g. FFAncestors of a four-colour group).</summary>
    public class PersonAddToGroupInfo
    {
        public PersonAddToGroupInfo(long groupId, PersonID personId, GroupType groupType)
        {
            GroupId = groupId;
            PersonId = personId;
            GroupType = groupType;
        }

        public long GroupId { get; }
        public PersonID PersonId { get; }
        public GroupType GroupType { get; }
    }
}
