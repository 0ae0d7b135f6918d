/*
 * A macro command whose two constructor flags decide whether RefreshColorCodingData is reported
 * after execute and after unexecute; by default both are reported. The flags are fixed at
 * construction and read only by the two overridden properties, which return EventsToFire.None when
 * the matching flag is false.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.ColorCoding
{
    public class ColorCodingMacroCommand : MacroCommand
    {
        private readonly bool _raiseColorCodingRefreshEventAfterExecute;
        private readonly bool _raiseColorCodingRefreshEventAfterUnexecute;

        public ColorCodingMacroCommand(string name = "",
            bool raiseColorCodingRefreshEventAfterExecute = true,
            bool raiseColorCodingRefreshEventAfterUnexecute = true)
            : base(name, true)
        {
            _raiseColorCodingRefreshEventAfterExecute = raiseColorCodingRefreshEventAfterExecute;
            _raiseColorCodingRefreshEventAfterUnexecute = raiseColorCodingRefreshEventAfterUnexecute;
        }

        public override EventsToFire EventsToFireAfterExecute
        {
            get
            {
                return _raiseColorCodingRefreshEventAfterExecute
                    ? EventsToFire.RefreshColorCodingData
                    : EventsToFire.None;
            }
        }
        /// <summary>
        /// This flag is independent of the execute flag, so a caller can request a refresh in only
        /// one direction.
        /// </summary>
        public override EventsToFire EventsToFireAfterUnexecute
        {
            get
            {
                return _raiseColorCodingRefreshEventAfterUnexecute
                    ? EventsToFire.RefreshColorCodingData
                    : EventsToFire.None;
            }
        }
    }
}
