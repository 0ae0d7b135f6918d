/*
 * Disposable command whose UpdateCommand takes a non-nullable integer id.
 */
using System;

namespace FTM.Data.Commands.Person
{
    public interface IPersonCommandPostUpdate : IDisposable
    {
        void UpdateCommand(int id); 
    }
}
