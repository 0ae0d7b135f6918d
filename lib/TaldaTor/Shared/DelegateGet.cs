using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Gets one of the owner's facts by id (a fact manager calls it on its owner).</summary>
    public delegate IFact DelegateGet(FactID id);
}
