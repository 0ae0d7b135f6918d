using TaldaTor.Shared.Data;

namespace FTM.Data.DF.DataObjectProvider
{
    /// <summary>A group a person belongs to: its id, root and the person's place in it.</summary>
    public class PersonGroupBaseInfo
    {
        public PersonGroupBaseInfo(long groupId, long rootPersonId, GroupType groupType)
        {
            GroupId = groupId;
            RootPersonId = rootPersonId;
            GroupType = groupType;
        }

        public long GroupId { get; }
        public long RootPersonId { get; }
        public GroupType GroupType { get; }
    }
}
