/*
 * Disposable command updated after creation with an id that may be null and a name.
 */
using System;

namespace FTM.Data.Commands.Repository
{
    public interface IRepositoryCommandPostUpdate : IDisposable
    {
        void UpdateCommand(int? id, string name);
    }
}
