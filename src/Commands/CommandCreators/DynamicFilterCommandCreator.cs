/*
 * Builds dynamic-filter commands by matching the generic type. Every command gets a new
 * ColorCodingMacroCommand built with its default arguments, a Dynamic owner and a null owner id.
 * The single-item overload titles the command with the filter's name and passes the filter title
 * into the description template. The collection overload covers managing several filters, whose
 * description carries their count, and saving, whose title comes from the first item. Unmatched
 * types return null.
 */
using FTM.Data.Commands.ColorCoding;
using FTM.Data.Commands.DynamicFilters;
using FTM.Data.Commands.Selection;
using FTM.Data.Extensions;
using FTM.Data.Properties;
using FTM.Shared;
using FTM.Shared.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FTM.Data.Commands.CommandCreators
{
    public static class DynamicFilterCommandCreator
    {
        /// <summary>
        /// Falls back when the item or its title is null. It yields the resolved text of
        /// Templates.CLMF, used as a plain owner name, whereas other calls pass the key through
        /// nameof.
        /// </summary>
        static string GetFilterName(IFilterItem filterItem) => filterItem?.FilterTitle ?? Templates.CLMF;
        public static IDynamicFilterCommand Create<T>(IFilterItem filterItem) where T : IDynamicFilterCommand
        {
            if (typeof(T) == typeof(CommandCreateDynamicFilter))
            {
                var command = new CommandCreateDynamicFilter(new ColorCodingMacroCommand(), CommandOwner.Dynamic, null);
                // The filter title is handed to the description template as an argument.
                command.SetTitleAndDescription(CommandCreatorHelper.ToOwnerNode(GetFilterName(filterItem)),
                                               CommandCreatorHelper.ToTemplateNode(nameof(Templates.CLCF),filterItem.FilterTitle));
                return command;
            }
            if (typeof(T) == typeof(CommandDeleteDynamicFilter))
            {
                var command = new CommandDeleteDynamicFilter(new ColorCodingMacroCommand(), CommandOwner.Dynamic, null);
                command.SetTitleAndDescription(CommandCreatorHelper.ToOwnerNode(GetFilterName(filterItem)),
                                               CommandCreatorHelper.ToTemplateNode(nameof(Templates.CLRF), filterItem.FilterTitle));
                return command;
            }
            if (typeof(T) == typeof(CommandManageDynamicFilter))
            {
                // Manage passes an explicit Change operation; the create and delete constructors
                // take no operation type.
                var command = new CommandManageDynamicFilter(new ColorCodingMacroCommand(), CommandOwner.Dynamic, null, CommandOperationType.Change);
                command.SetTitleAndDescription(CommandCreatorHelper.ToOwnerNode(GetFilterName(filterItem)),
                                               CommandCreatorHelper.ToTemplateNode(nameof(Templates.CLEF)));
                return command;
            }
            return null;
        }

        public static IDynamicFilterCommand Create<T>(IEnumerable<IFilterItem> filterItems) where T : IDynamicFilterCommand
        {
            if (typeof(T) == typeof(CommandManageDynamicFilter))
            {
                var command = new CommandManageDynamicFilter(new ColorCodingMacroCommand(), CommandOwner.Dynamic, null, CommandOperationType.Change);
                // Count() walks the whole sequence; three items give "3", and a null collection
                // gives an empty string.
                var filterCount = filterItems?.Count().ToString()??String.Empty;
                command.SetTitleAndDescription(CommandCreatorHelper.ToTemplateNode(nameof(Templates.CLMF)),
                                               CommandCreatorHelper.ToTemplateNode(nameof(Templates.CLEMF),filterCount));
                return command;
            }
            if (typeof(T) == typeof(CommandSaveDynamicFilter))
            {
                var command = new CommandSaveDynamicFilter(new ColorCodingMacroCommand(),CommandOwner.Dynamic,null,CommandOperationType.Add);
                // Only the first item names the command; a null or empty collection leaves the
                // title node null.
                var firstItem = filterItems?.FirstOrDefault();
                command.SetTitleAndDescription(firstItem == null ? null : CommandCreatorHelper.ToOwnerNode(firstItem.FilterTitle),
                                               CommandCreatorHelper.ToTemplateNode(nameof(Templates.CLSF)));
                return command;
            }
            // Any other type, including create and delete, returns null from this overload.
            return null;
        }

    
    }


}
