/*
 * Boundary command that passes a resource string as its first base argument, where the other
 * commands pass null, with caller-given owner, owner id and type.
 */
using FTM.Shared.Commands;
using FTM.Shared;
using FTM.Data.Properties;

namespace FTM.Data.Commands.Watermark
{
    public class CommandEditWatermark : CommandBoundary
    {
       #region c'tor
        public CommandEditWatermark(CommandOwner? owner, int? ownerId, CommandOperationType commandType) :
            base(Resources.EditWatermarkCommandString, CommandManager.Current, owner, ownerId, commandType)
        {

        }       
        #endregion        
    }
}
