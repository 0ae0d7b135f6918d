/*
 * Disposable category command whose id can be set after creation; that id may be null.
 */
using System;

namespace FTM.Data.Commands.Category
{
    public interface ICategoryCommandPostUpdate : ICategoryCommand, IDisposable
    {
        void UpdateCommand(int? id);
    }
}
