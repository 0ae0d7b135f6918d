/*
 * Disposable command updated with a required integer id and a name.
 */
using System;

namespace FTM.Data.Commands.Sources
{
    public interface ISourceCommandPostUpdate : IDisposable
    {
        void UpdateCommand(int id, string name); 
    }
}
