using System;

namespace TaldaTor.Shared
{
    /// <summary>A disposable shared by several holders: each AddRef needs one more Dispose before it is released.</summary>
    public interface IRefCountDisposable : IDisposable
    {
        void AddRef();
    }
}
