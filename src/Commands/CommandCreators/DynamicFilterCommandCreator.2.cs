/*
 * Builds one of two dynamic-filter commands chosen by exact type comparison on T, and returns null
 * for any other type. Both commands are application-owned with no person ID and wrap a macro
 * command that refreshes after execute and unexecute.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.ColorCoding;
using FTM.Data.Commands.DynamicFilters;
using FTM.Shared;
using FTM.Shared.Commands;
namespace FTM.Data.Commands.CommandCreators
{
    public static class DynamicFilterCommandCreator
    {
        public static IDynamicFilterCommand Create<T>(IEnumerable<IFilterItem> filterItems)
            where T : IDynamicFilterCommand
        {
            if (typeof(T) == typeof(CommandManageDynamicFilter))
            {
                CommandManageDynamicFilter command = new CommandManageDynamicFilter(new ColorCodingMacroCommand("", true, true), CommandOwner.Application, null, CommandOperationType.Update);
                // Count() enumerates the whole sequence to build the description argument. Three
                // items give "3", and a null sequence gives an empty string.
                string countStr = filterItems?.Count().ToString() ?? string.Empty;
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToTemplateNode("CLMF"), CommandCreatorHelper.ToTemplateNode("CLEMF", countStr));
                return command;
            }
            else if (typeof(T) == typeof(CommandSaveDynamicFilter))
            {
                CommandSaveDynamicFilter command = new CommandSaveDynamicFilter(new ColorCodingMacroCommand("", true, true), CommandOwner.Application, null, CommandOperationType.Add);
                // Only the first item's FilterTitle is used as the owner node. A null or empty
                // sequence passes a null owner node to SetTitleAndDescription.
                IFilterItem firstItem = filterItems?.FirstOrDefault();
                BaseNode ownerNode = firstItem == null ? null : CommandCreatorHelper.ToOwnerNode(firstItem.FilterTitle);
                CommandCreatorHelper.SetTitleAndDescription(command, ownerNode, CommandCreatorHelper.ToTemplateNode("CLSF"));
                return command;
            }
            return null;
        }
    }
}
