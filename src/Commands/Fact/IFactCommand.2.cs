/*
 * Disposable fact command updated with the IFactContainer passed as its owner.
 */
namespace FTM.Data.Commands.Fact
{
    using System;

    using TaldaTor.Shared.Interfaces;

    public interface IFactCommand : IDisposable
    {
        void Update(IFactContainer owner);
    }
}
