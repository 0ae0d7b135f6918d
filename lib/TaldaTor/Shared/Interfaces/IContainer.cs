using System.Collections.Generic;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that holds items of one kind (made from <typeparamref name="TData"/>).</summary>
    public interface IContainer<T, TData>
    {
        IList<T> GetAll();
    }
}
