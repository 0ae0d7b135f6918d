using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Gets the owner's preferred fact of a type (a fact manager calls it on its owner).</summary>
    public delegate IFact DelegateGetPreferred(FactTypeID factTypeID);
}
