/*
 * Utility command boundary around a hidden macro command of the same title; the caller decides
 * historyEnabled.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands
{
    public class HiddenCommand: CommandBoundary
    {
        public HiddenCommand(string title, bool historyEnabled) : base(title, CommandManager.Current, false, true, historyEnabled, null, null, CommandOperationType.Utility, new MacroCommand(title, true) { IsHidden = true })
        {
        }
    }
}
