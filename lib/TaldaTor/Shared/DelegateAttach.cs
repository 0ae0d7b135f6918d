using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Links an existing fact to the owner (a fact manager calls it on its owner).</summary>
    public delegate IFact DelegateAttach(IFact fact);
}
