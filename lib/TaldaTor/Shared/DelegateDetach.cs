using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Unlinks a fact from the owner (a fact manager calls it on its owner).</summary>
    public delegate IFact DelegateDetach(IFact fact);
}
