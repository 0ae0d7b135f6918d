using FTM.Shared.Commands;

namespace FTM.Data.Commands.WebLinks
{
    /// <summary>
    /// Container for commands representing person pedigree web link creation operation.
    /// The command object itself does no actual work.
    /// </summary>
    public class CommandCreateWebLink : CommandBoundary, IWebLinkCommand
    {
        #region Constructors

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create the command. Owner
        /// and ownerId may be null.
        /// </summary>
        internal CommandCreateWebLink(CommandOwner? owner, int? ownerId, CommandOperationType commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        #endregion
    }

    /// <summary>
    /// Container for commands representing person pedigree web link deletetion operation.
    /// The command object itself does no actual work.
    /// </summary>
    public class CommandDeleteWebLink : CommandBoundary, IWebLinkCommand
    {
        #region Constructors

        /// <summary>
        /// Internal constructor, like the create command. It records a deletion boundary only.
        /// </summary>
        internal CommandDeleteWebLink(CommandOwner? owner, int? ownerId, CommandOperationType commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        #endregion
    }

    /// <summary>
    /// Container for commands representing person pedigree web link editing operation.
    /// The command object itself does no actual work.
    /// </summary>
    public class CommandEditWebLink : CommandBoundary, IWebLinkCommand
    {
        #region Constructors

        /// <summary>
        /// Internal constructor. It records an edit boundary only and does no work itself.
        /// </summary>
        internal CommandEditWebLink(CommandOwner? owner, int? ownerId, CommandOperationType commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        #endregion
    }
}
