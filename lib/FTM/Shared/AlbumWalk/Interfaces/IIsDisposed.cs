/*
 * Lets callers ask whether an object was already disposed before using it.
 */
namespace FTM.Shared.AlbumWalk.Interfaces
{
    public interface IIsDisposed
    {
        bool IsDisposed { get; }
    }
}
