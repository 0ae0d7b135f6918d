/*
 * Builds category commands whose concrete class comes from the type argument, each labelled with a
 * title and a description made from template keys. The template parameters are the category name,
 * its previous name or an item count. Each overload handles only some command types and returns
 * null for any other T, so callers must use the overload that matches the command they want.
 */
using FTM.Data.Commands.Category;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.CommandCreators;

public static class CategoryCommandCreator
{
    public static ICategoryCommand Create<T>(string categoryName, int? ownerId) where T : ICategoryCommand
    {
        if (typeof(T) == typeof(CommandRemoveCategory))
        {
            var categoryCommand = new CommandRemoveCategory(CommandOwner.CategoryReference, ownerId);
            categoryCommand.SetTitleAndDescription(categoryName.ToOwnerNode(), "TD".ToTemplateNode());
            return categoryCommand;
        }

        return null;
    }

    public static ICategoryCommand Create<T>(string categoryName, string categoryPrevName, int? ownerId)
        where T : ICategoryCommand
    {
        if (typeof(T) == typeof(CommandEditCategory))
        {
            var categoryCommand = new CommandEditCategory(CommandOwner.CategoryReference, ownerId);
            // The edit template receives the previous name first and the new name second, so
            // renaming Family to Kin passes Family, then Kin.
            categoryCommand.SetTitleAndDescription(categoryName.ToOwnerNode(),
                "TEN".ToTemplateNode(categoryPrevName, categoryName));
            return categoryCommand;
        }

        return null;
    }

    public static  ICategoryCommand Create<T>(int count) where T : ICategoryCommand
    {
        // A single category stays owned by the category reference, while several are owned by the
        // journal: a count of 0 or 1 gives CategoryReference, and a count of 3 gives Journal.
        var cmdOwner = count < 2 ? CommandOwner.CategoryReference : CommandOwner.Journal;
        if (typeof(T) == typeof(CommandAddCategory))
        {
            var cmd = new CommandAddCategory(cmdOwner);
            cmd.SetTitleAndDescription("TNC".ToTemplateNode(), "TNCD".ToTemplateNode(count));
            return cmd;
        } 
        if (typeof(T) == typeof(CommandEditCategory))
        {
            var cmd = new CommandEditCategory(cmdOwner);
            cmd.SetTitleAndDescription("TEC".ToTemplateNode(), "TECD".ToTemplateNode(count));
            return cmd;
        } 
        if (typeof(T) == typeof(CommandRemoveCategory))
        {
            var cmd = new CommandRemoveCategory(cmdOwner);
            cmd.SetTitleAndDescription("TDC".ToTemplateNode(), "TDCD".ToTemplateNode(count));
            return cmd;
        }
        return null;
    }

    public static ICategoryCommandPostUpdate Create<T>(string categoryName) where T : ICategoryCommandPostUpdate
    {
        // Only the add command comes back through the post-update interface, and its title is the
        // category's name.
        if (typeof(T) == typeof(CommandAddCategory))
        {
            var cmd = new CommandAddCategory(CommandOwner.CategoryReference);
            cmd.SetTitleAndDescription(categoryName.ToOwnerNode(), "TC".ToTemplateNode());
            return cmd;
        }

        return null;
    }
}
