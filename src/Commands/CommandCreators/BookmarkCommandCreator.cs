/*
 * Builds a person's bookmark add or remove command, choosing the class from the type argument,
 * titling it with the person's name and describing it with a fixed template key.
 */
using FTM.Data.Commands.Tags;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.CommandCreators;

public static class BookmarkCommandCreator
{
    public static IBookmarkCommand Create<T>(int? id, string personName) 
        where T : IBookmarkCommand
    {
        // Adding is recorded as a Create operation and removing as a Delete; any other T returns
        // null.
        if (typeof (T) == typeof(CommandAddBookmark))
        {
            var result = new CommandAddBookmark(CommandOwner.PersonTag, id, CommandOperationType.Create);
            result.SetTitleAndDescription(personName.ToOwnerNode(), "TLCB".ToTemplateNode());
            return result;
        }
        if (typeof (T) == typeof(CommandRemoveBookmark))
        {
            var result = new CommandRemoveBookmark(CommandOwner.PersonTag, id, CommandOperationType.Delete);
            result.SetTitleAndDescription(personName.ToOwnerNode(), "TLDB".ToTemplateNode());
            return result;
        }

        return null;
    }
}
