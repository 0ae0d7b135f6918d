using System;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Base of reference-counted disposables: it starts with one reference, AddRef adds one, and
    /// the Dispose that drops the last one calls Dispose(true) once and sets IsDisposed.
    /// </summary>
    public abstract class RefCountDisposable : IRefCountDisposable
    {
        int _refCount = 1;

        public bool IsDisposed { get; private set; }

        public void AddRef()
        {
            lock (this)
            {
                if (IsDisposed) throw new ObjectDisposedException(GetType().Name);
                _refCount++;
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                if (IsDisposed || --_refCount > 0) return;
                IsDisposed = true;
            }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases what the object holds; called once, when the last reference is disposed.</summary>
        protected virtual void Dispose(bool disposing) { }
    }
}
