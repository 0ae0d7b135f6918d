/*
 * Disposable command updated after creation with a person id that, being a plain int, cannot be
 * null.
 */
using System;

namespace FTM.Data.Commands.Person
{
    public interface IPersonCommandPostUpdate : IDisposable
    {
        void UpdateCommand(int id);
    }
}
