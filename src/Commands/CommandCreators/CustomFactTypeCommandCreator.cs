using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.FactType;
using FTM.Shared.Commands;
using System;
using static FTM.Data.Commands.CommandCreators.CommandCreatorHelper;

namespace FTM.Data.Commands.CommandCreators
{
    /// <summary>
    /// Factory class to create different Custom Fact Type commands from <see cref="ICustomFactTypeCommand"/>
    /// Cancel create commands of type CustomFactType, overwrite title and/or description
    /// </summary>
    public static class CustomFactTypeCommandCreator
    {
        /// <summary>
        /// Cancel create custom fact type commands <see cref="CommandCreateCustomFactType"/> or <see cref="CommandEditFactType"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static ICustomFactTypeCommandPostUpdate Create<T>() where T : ICustomFactTypeCommandPostUpdate
        {
            // Creation uses SaveAndCloseChanges while editing uses SaveChanges; both are returned
            // untitled for the caller to fill in.
            if (typeof(T) == typeof(CommandCreateCustomFactType))
            {
                return new CommandCreateCustomFactType(CommandOwner.None, null, CommandOperationType.SaveAndCloseChanges);
            }

            if (typeof(T) == typeof(CommandEditFactType))
            {
                return new CommandEditFactType(CommandOwner.None, null, CommandOperationType.SaveChanges);
            }

            return null;
        }

        /// <summary>
        /// Create custom fact type command <see cref="CommandDeleteCustomFactType"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ICustomFactTypeCommand Create<T>(int? id, string name) where T : class, ICustomFactTypeCommand
        {
            if (typeof(T) == typeof(CommandDeleteCustomFactType))
            {
                // The id may be null and is passed through unchanged as the command's owner id.
                var command = new CommandDeleteCustomFactType(CommandOwner.None, id, CommandOperationType.DeleteAndSaveChanges);
                // The same name is used as the owner title and as the argument of the delete
                // description.
                CommandCreatorHelper.SetTitleAndDescription(command, CommandCreatorHelper.ToOwnerNode(name), CommandCreatorHelper.ToTemplateNode("FTD", name));
                return command;
            }

            // Any type other than CommandDeleteCustomFactType yields null.
            return null;
        }
    }
}
