using System;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Base of the shared disposables (sorted lists): the first Dispose calls Dispose(true) once and
    /// sets IsDisposed; later calls do nothing.
    /// </summary>
    public abstract class RefCountDisposable : IRefCountDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            lock (this)
            {
                if (IsDisposed) return;
                IsDisposed = true;
            }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases what the object holds; called once, when the last reference is disposed.</summary>
        protected virtual void Dispose(bool disposing) { }
    }
}
