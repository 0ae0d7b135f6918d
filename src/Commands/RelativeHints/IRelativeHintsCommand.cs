/*
 * Command boundary extended with an UpdateCommand taking an integer count.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.RelativeHints
{
    public interface IRelativeHintsCommand : ICommandBoundary
    {
        void UpdateCommand(int count);
    }
}
