using System;
using System.Drawing;

namespace TaldaTor.Shared.Data
{
    /// <summary>Event data: a dynamic filter (colour group) changed.</summary>
    public class DynamicFilterUpdateInfo : EventArgs
    {
        public long FilterID { get; set; }
        /// <summary>The filter's (first) colour; null when it has none.</summary>
        public Color? Color { get; set; }
    }
}
