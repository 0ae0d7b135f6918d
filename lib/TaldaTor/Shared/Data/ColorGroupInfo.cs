/*
 * Pairs one colour of a person with the groups that give it; all three values are set once in the
 * constructor.
 */
using System.Collections.Generic;
using System.Drawing;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared.Data
{
    public class ColorGroupInfo : IColorGroupInfo
    {
        public ColorGroupInfo(Color color, IPerson person, IList<IPersonGroupInfo> groups)
        {
            Color = color;
            Person = person;
            // Null groups become an empty list, so Groups is never null.
            Groups = groups ?? new List<IPersonGroupInfo>();
        }

        public Color Color { get; }
        public IPerson Person { get; }
        public IList<IPersonGroupInfo> Groups { get; }
    }
}
