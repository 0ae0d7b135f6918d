/*
 * Creates guest commands by matching the generic type against the command classes each overload
 * supports. The four overloads differ only in the constructor arguments they forward: a guest
 * name, a count, nothing, or a guest name with a person. No title, description or owner is set;
 * the command is just constructed and returned. A type the chosen overload has no branch for gives
 * null. For example, Create<CommandEditGuest>(5) returns null because only add and delete accept a
 * count.
 */
using FTM.Data.Commands.ColorCoding;
using FTM.Data.Commands.Guests;
using FTM.Data.Commands.Selection;
using FTM.Shared;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.CommandCreators
{
    public static class GuestsCommandCreator
    {
        /// <summary>
        /// The name is passed unchanged to whichever of the add, edit or delete commands matches.
        /// </summary>
        public static IGuestCommand Create<T>(string guestName) where T : IGuestCommand
        {
            if (typeof(T) == typeof(CommandAddGuest))
            {
                var command = new CommandAddGuest(guestName);
                return command;
            }
            else if (typeof(T) == typeof(CommandEditGuest))
            {
                var command = new CommandEditGuest(guestName);
                return command;
            }
            else if (typeof(T) == typeof(CommandDeleteGuest))
            {
                var command = new CommandDeleteGuest(guestName);
                return command;
            }
            return null;
        }
        /// <summary>
        /// Only add and delete have count-based branches; edit with a count falls through to null.
        /// </summary>
        public static IGuestCommand Create<T>(int count) where T : IGuestCommand
        {
            if (typeof(T) == typeof(CommandAddGuest))
            {
                var command = new CommandAddGuest(count);
                return command;
            }
            else if (typeof(T) == typeof(CommandDeleteGuest))
            {
                var command = new CommandDeleteGuest(count);
                return command;
            }
            return null;
        }
        /// <summary>
        /// Covers the three commands that need no arguments: reset invitation data, edit invitation
        /// and edit email.
        /// </summary>
        public static IGuestCommand Create<T>() where T : IGuestCommand
        {
            if (typeof(T) == typeof(CommandResetGuestInvitationData))
            {
                var command = new CommandResetGuestInvitationData();
                return command;
            }
            else if (typeof(T) == typeof(CommandEditGuestInvitation))
            {
                var command = new CommandEditGuestInvitation();
                return command;
            }
            else if (typeof(T) == typeof(CommandEditGuestEmail))
            {
                var command = new CommandEditGuestEmail();
                return command;
            }
            return null;
        }
        /// <summary>
        /// Match and unmatch both receive the guest name and the person, passed on as given.
        /// </summary>
        public static IGuestCommand Create<T>(string guestName, IPerson person) where T : IGuestCommand
        {
            if (typeof(T) == typeof(CommandMatchGuest))
            {
                var command = new CommandMatchGuest(guestName, person);
                return command;
            }
            else if (typeof(T) == typeof(CommandUnmatchGuest))
            {
                var command = new CommandUnmatchGuest(guestName, person);
                return command;
            }
            // Any other guest command type returns null here.
            return null;
        }
    }


}
