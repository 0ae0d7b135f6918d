/*
 * Builds a bookmark add or remove command for a person. The generic type argument picks the
 * concrete class, and the command is labelled with the person's name as its title and a template
 * key as its description.
 */
using FTM.Data.Commands.Tags;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.CommandCreators
{
    public static class BookmarkCommandCreator
    {
        public static IBookmarkCommand Create<T>(int? id, string personName) where T : IBookmarkCommand
        {
            if (typeof(T) == typeof(CommandAddBookmark))
            {
                // The add case pairs with the Create operation type and the remove case pairs with
                // Delete, each owned by a person with the given id.
                CommandAddBookmark cmd = new CommandAddBookmark(CommandOwner.Person, id, CommandOperationType.Create);

                cmd.SetTitleAndDescription(personName.ToOwnerNode(), "TLCB".ToTemplateNode());
                return cmd;
            }
            if (typeof(T) == typeof(CommandRemoveBookmark))
            {
                CommandRemoveBookmark cmd = new CommandRemoveBookmark(CommandOwner.Person, id, CommandOperationType.Delete);

                cmd.SetTitleAndDescription(personName.ToOwnerNode(), "TLDB".ToTemplateNode());
                return cmd;
            }

            // Any other type argument falls through to null, so callers must check the result.
            return default(IBookmarkCommand);
        }
    }
}
