/*
 * Disposable command whose UpdateCommand takes a nullable id and a name.
 */
using System;

namespace FTM.Data.Commands.FactType
{
    public interface ICustomFactTypeCommandPostUpdate : IDisposable
    {
        void UpdateCommand(int? id, string name);
    }
}
