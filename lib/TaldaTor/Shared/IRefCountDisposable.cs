using System;

namespace TaldaTor.Shared
{
    /// <summary>A disposable shared by several holders (the sorted lists).</summary>
    public interface IRefCountDisposable : IDisposable
    {
    }
}
