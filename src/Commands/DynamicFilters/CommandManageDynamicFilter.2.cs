/*
 * Opens a command boundary on CommandManager.Current that carries a caller-supplied color-coding
 * macro command as its last base argument, passing owner, owner id and operation type through
 * unchanged.
 */
#region File
using FTM.Shared.Commands;
using System.IO;
using System.Runtime.Serialization.Json;
using FTM.Data.Commands.ColorCoding;
using FTM.Data.Serialization.Json.Contractors;
using FTM.Data.Serialization.Json.Helpers;
using FTM.Data.Serialization.Json.Interfaces;
using TaldaTor.Shared.Data;

namespace FTM.Data.Commands.DynamicFilters 
{
    public class CommandManageDynamicFilter : CommandBoundary, IDynamicFilterCommand
    {
        internal CommandManageDynamicFilter(ColorCodingMacroCommand cmd, CommandOwner? owner, int? ownerId,
           CommandOperationType commandType)
            : base(null, CommandManager.Current, false, true, true, owner, ownerId, commandType, cmd)
        {
        }
	}
}
#endregion File
