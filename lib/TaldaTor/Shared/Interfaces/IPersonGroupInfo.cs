using System.Drawing;
using TaldaTor.Shared.Data;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A colour-coding group of people (ancestors, descendants, ... of a root person).</summary>
    public interface IPersonGroupInfo
    {
        long GroupID { get; }
        GroupType Type { get; }
        Color GroupColor { get; }
        int ColorIndex { get; }
        long PersonsCount { get; }
        long RootPersonID { get; }
        string CustomGroupName { get; }
        string PersonName { get; set; }
    }
}
