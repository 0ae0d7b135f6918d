using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Lists the owner's facts (a fact manager calls it on its owner).</summary>
    public delegate IList<IFact> DelegateList();
}
