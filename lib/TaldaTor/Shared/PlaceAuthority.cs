using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// A gazetteer of standard places by authority code, each with the code of the place that
    /// contains it. It starts empty (no gazetteer data is bundled); entries are added with Add.
    /// </summary>
    public class PlaceAuthority
    {
        readonly Dictionary<int, (int parent, IPlace place)> _places = new Dictionary<int, (int, IPlace)>();

        public void Add(int code, int parentCode, IPlace place)
        {
            lock (_places) _places[code] = (parentCode, place);
        }

        /// <summary>The code of the containing place; 0 for a top-level or unknown code.</summary>
        public int GetParentId(int code)
        {
            lock (_places) return _places.TryGetValue(code, out var e) ? e.parent : 0;
        }

        /// <summary>The standard place of a code; null when unknown.</summary>
        public IPlace GetPlace(int code)
        {
            lock (_places) return _places.TryGetValue(code, out var e) ? e.place : null;
        }
    }
}
