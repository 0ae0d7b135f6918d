using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Place ids; an id is held once.</summary>
    public class PlaceList : List<PlaceID>
    {
        public new void Add(PlaceID id)
        {
            if (!Contains(id)) base.Add(id);
        }
    }
}
