/*
 * Disposable command updated with a nullable integer id plus a name string.
 */
using System;

namespace FTM.Data.Commands.Repository
{
    public interface IRepositoryCommandPostUpdate : IDisposable
    {
        void UpdateCommand(int? id, string name);
    }
}
