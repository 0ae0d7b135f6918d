/*
 * Disposable fact command updated with an IFactContainer owner.
 */
using TaldaTor.Shared.Interfaces;
using System;

namespace FTM.Data.Commands.Fact
{
    public interface IFactCommand : IDisposable
    {
        void Update(IFactContainer owner);
    }
}
