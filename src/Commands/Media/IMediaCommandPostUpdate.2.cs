/*
 * Disposable media command that receives a list of media after creation through UpdateCommand.
 */
using System;

using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Media
{
    public interface IMediaCommandPostUpdate : IMediaCommand, IDisposable
    {
        void UpdateCommand(IList<IMedia> mediaList);
    }
}
