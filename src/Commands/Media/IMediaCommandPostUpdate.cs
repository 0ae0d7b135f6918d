/*
 * Media command extended with an UpdateCommand taking a list of media items.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Media
{
    public interface IMediaCommandPostUpdate : IMediaCommand
    {
        void UpdateCommand(IList<IMedia> mediaList);
    }
}
