using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Removes a fact from the owner and returns its data (for undo) (a fact manager calls it on its owner).</summary>
    public delegate FactData DelegateDelete(IFact fact);
}
