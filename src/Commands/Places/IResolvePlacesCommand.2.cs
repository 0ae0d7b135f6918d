/*
 * Disposable command told of a suggested place name together with the IPlace it resolved to.
 */
using System;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Places
{
    public interface IResolvePlacesCommand : IDisposable
    {
        void PlaceResolved(string suggestedPlaceName, IPlace place);
    }
}
