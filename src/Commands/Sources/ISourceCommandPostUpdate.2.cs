/*
 * Disposable command updated after creation with a name and an id that, being a plain int, cannot
 * be null.
 */
using System;

namespace FTM.Data.Commands.Sources
{
    public interface ISourceCommandPostUpdate : IDisposable
    {
        void UpdateCommand(int id, string name);
    }
}
