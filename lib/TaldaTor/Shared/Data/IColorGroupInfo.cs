using System.Collections.Generic;
using System.Drawing;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared.Data
{
    /// <summary>One colour of a person with the groups that give it.</summary>
    public interface IColorGroupInfo
    {
        Color Color { get; }
        IPerson Person { get; }
        IList<IPersonGroupInfo> Groups { get; }
    }
}
