using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Makes a fact the owner's preferred one of its type (a fact manager calls it on its owner).</summary>
    public delegate bool DelegateSetPreferred(FactTypeID factTypeID, IFact fact);
}
