/*
 * Builds web link create, delete and edit commands, chosen by comparing the generic type argument
 * to each command type. Each command gets the Person owner, the given id and the matching
 * operation type. Its title is an owner node made from the person's name, and its description
 * comes from its own template key. Any other type yields null.
 */
namespace FTM.Data.Commands.CommandCreators
{
    using FTM.Data.Commands.WebLinks;
    using FTM.Shared.Commands;

    public static class WebLinkCommandCreator
    {
        /// <summary>
        /// Unlike the source creators, which pass a name as plain title text, this wraps personName
        /// in an owner node, and all three branches use that same node as the title.
        /// </summary>
        public static IWebLinkCommand Create<T>(int id, string personName) where T : class, IWebLinkCommand
        {
            if (typeof(T) == typeof(CommandCreateWebLink))
            {
                CommandCreateWebLink webLinkCreateCommand = new CommandCreateWebLink(CommandOwner.Person, id, CommandOperationType.Create);
                CommandCreatorHelper.SetTitleAndDescription(webLinkCreateCommand,
                    CommandCreatorHelper.ToOwnerNode(personName),
                    CommandCreatorHelper.ToTemplateNode("WLC"));
                return webLinkCreateCommand;
            }
            if (typeof(T) == typeof(CommandDeleteWebLink))
            {
                CommandDeleteWebLink webLinkDeleteCommand = new CommandDeleteWebLink(CommandOwner.Person, id, CommandOperationType.Delete);
                CommandCreatorHelper.SetTitleAndDescription(webLinkDeleteCommand,
                    CommandCreatorHelper.ToOwnerNode(personName),
                    CommandCreatorHelper.ToTemplateNode("WLD"));
                return webLinkDeleteCommand;
            }
            if (typeof(T) == typeof(CommandEditWebLink))
            {
                CommandEditWebLink webLinkEditCommand = new CommandEditWebLink(CommandOwner.Person, id, CommandOperationType.Edit);
                CommandCreatorHelper.SetTitleAndDescription(webLinkEditCommand,
                    CommandCreatorHelper.ToOwnerNode(personName),
                    CommandCreatorHelper.ToTemplateNode("WLE"));
                return webLinkEditCommand;
            }
            return null;
        }
    }
}
