/*
 * Opens a command boundary on CommandManager.Current around a caller-supplied color-coding macro
 * command, passing owner, owner id and operation type through; its base arguments match those of
 * CommandManageDynamicFilter, so the two differ only by type.
 */
#region File
using FTM.Shared.Commands;
using System.IO;
using System.Runtime.Serialization.Json;
using FTM.Data.Commands.ColorCoding;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Properties;
using FTM.Data.Serialization.Json.Contractors;
using FTM.Data.Serialization.Json.Helpers;
using FTM.Data.Serialization.Json.Interfaces;
using TaldaTor.Shared.Data;

namespace FTM.Data.Commands.DynamicFilters
{
    public class CommandSaveDynamicFilter : CommandBoundary, IDynamicFilterCommand
    {
        internal CommandSaveDynamicFilter(ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId,
           CommandOperationType commandType)
            : base(null, CommandManager.Current, false, true, true, owner, ownerId, commandType, cmd)
        {
        }
	}
}
#endregion File
