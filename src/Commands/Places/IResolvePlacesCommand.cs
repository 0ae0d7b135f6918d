/*
 * Disposable command receiving a suggested place name paired with a resolved IPlace.
 */
using TaldaTor.Shared.Interfaces;
using System;

namespace FTM.Data.Commands.Places
{
    public interface IResolvePlacesCommand : IDisposable
    {
        void PlaceResolved(string suggestedPlaceName, IPlace place);
    }
}
