/*
 * Builds category commands through overloads that take different inputs, each choosing the
 * concrete class by comparing the generic type argument with known command types. Every match
 * constructs the command and then sets a title and a description through the helper extensions,
 * either naming the category as owner or using a fixed template. A type argument that no branch
 * matches returns null.
 */
using FTM.Data.Commands.Category;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.CommandCreators
{
    public static class CategoryCommandCreator
    {
        public static ICategoryCommand Create<T>(string categoryName, int? ownerId) where T : ICategoryCommand
        {
            if (typeof(T) == typeof(CommandRemoveCategory))
            {
                var cmd = new CommandRemoveCategory(CommandOwner.Category, ownerId);
                cmd.SetTitleAndDescription(categoryName.ToOwnerNode(), "TD".ToTemplateNode());

                return cmd;
            }
            // Only removal is handled by this overload, so any other type gives null.
            return default(ICategoryCommand);
        }

        public static ICategoryCommand Create<T>(string categoryName, string categoryPrevName, int? ownerId) where T : ICategoryCommand
        {
            if (typeof(T) == typeof(CommandEditCategory))
            {
                var cmd = new CommandEditCategory(CommandOwner.Category, ownerId);
                // The template gets two parameters: first the previous name, then the new one.
                cmd.SetTitleAndDescription(categoryName.ToOwnerNode(), "TEN".ToTemplateNode(categoryPrevName, categoryName));

                return cmd;
            }
            return default(ICategoryCommand);
        }

        public static ICategoryCommand Create<T>(int count) where T : ICategoryCommand
        {
            // The owner depends only on the count. A count of 0 or 1 gives Category, while 2 or
            // more gives None. The title and description templates in all three branches get the
            // count as text.
            var category = count < 2 ? CommandOwner.Category : CommandOwner.None;
            if (typeof(T) == typeof(CommandAddCategory))
            {
                var cmd = new CommandAddCategory(category);
                cmd.SetTitleAndDescription("TNC".ToTemplateNode(), "TNCD".ToTemplateNode(count));

                return cmd;
            }
            if (typeof(T) == typeof(CommandEditCategory))
            {
                // Bulk edit and remove carry no owner id, unlike the single-category overloads
                // above.
                var cmd = new CommandEditCategory(category, null);
                cmd.SetTitleAndDescription("TEC".ToTemplateNode(), "TECD".ToTemplateNode(count));

                return cmd;
            }
            if (typeof(T) == typeof(CommandRemoveCategory))
            {
                var cmd = new CommandRemoveCategory(category, null);
                cmd.SetTitleAndDescription("TDC".ToTemplateNode(), "TDCD".ToTemplateNode(count));

                return cmd;
            }

            return default(ICategoryCommand);
        }

        /// <summary>
        /// This overload returns the post-update interface and supports only the add command,
        /// titled with the new category's name.
        /// </summary>
        public static ICategoryCommandPostUpdate Create<T>(string categoryName) where T : ICategoryCommandPostUpdate
        {
            if (typeof(T) == typeof(CommandAddCategory))
            {
                var cmd = new CommandAddCategory(CommandOwner.Category);
                cmd.SetTitleAndDescription(categoryName.ToOwnerNode(), "TC".ToTemplateNode());

                return cmd;
            }
            return default(ICategoryCommandPostUpdate);
        }
    }
}
