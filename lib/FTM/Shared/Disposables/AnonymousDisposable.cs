using System;
using System.Threading;

namespace FTM.Shared.Disposables
{
    /// <summary>Runs an action on the first Dispose; later calls do nothing.</summary>
    public sealed class AnonymousDisposable : IDisposable
    {
        Action _dispose;

        public AnonymousDisposable(Action dispose)
        {
            _dispose = dispose ?? throw new ArgumentNullException(nameof(dispose));
        }

        public void Dispose() => Interlocked.Exchange(ref _dispose, null)?.Invoke();
    }
}
