using System.Collections.Generic;
using MyFamily.Shared.Interfaces;

namespace FTM.Data.Commands.Media
{
    public interface IMediaCommandPostUpdate : IMediaCommand
    {
        /// <summary>
        /// Updates the command with a whole list of media at once.
        /// </summary>
        void UpdateCommand(IList<IMedia> mediaList);
    }
}
