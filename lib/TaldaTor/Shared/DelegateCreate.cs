using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Creates a fact from its data in the owner (a fact manager calls it on its owner).</summary>
    public delegate IFact DelegateCreate(FactData data);
}
