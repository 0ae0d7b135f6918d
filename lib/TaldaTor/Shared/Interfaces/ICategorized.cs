using System.Collections.Generic;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that carries a list of categories.</summary>
    public interface ICategorized<T>
    {
        IList<T> Categories { get; }
    }
}
