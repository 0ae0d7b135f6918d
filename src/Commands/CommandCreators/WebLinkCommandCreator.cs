/*
 * Builds the create, delete and edit web link commands; each is owned by a person property with
 * the given id. Each command is titled by an owner node built from the person's name and described
 * by a per-type template. Any other T returns null.
 */
using FTM.Data.CommandDescription;
using FTM.Data.Commands.WebLinks;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.CommandCreators
{
    /// <summary>
    /// Provides factory methods for creating commands related to the user links.
    /// </summary>
    public static class WebLinkCommandCreator
    {
        public static IWebLinkCommand Create<T>(int id, string personName)
            where T : class, IWebLinkCommand
        {
            if (typeof(T) == typeof(CommandCreateWebLink))
            {
                // The id is passed straight to the command as the person's id, with no check here.
                var command = new CommandCreateWebLink(CommandOwner.PersonProperty, id);

                command.SetTitleAndDescription(CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("WLC"));

                return command;
            }

            if (typeof(T) == typeof(CommandDeleteWebLink))
            {
                var command = new CommandDeleteWebLink(CommandOwner.PersonProperty, id);
                // The owner node wraps the name as given, so a null or empty personName reaches
                // the title unchanged.
                command.SetTitleAndDescription(CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("WLD"));

                return command;
            }

            if (typeof(T) == typeof(CommandEditWebLink))
            {
                var command = new CommandEditWebLink(CommandOwner.PersonProperty, id);

                command.SetTitleAndDescription(CommandCreatorHelper.ToOwnerNode(personName), CommandCreatorHelper.ToTemplateNode("WLE"));

                return command;
            }

            return null;
        }
    }
}
