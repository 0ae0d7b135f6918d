/*
 * Defines three category command types for adding, editing and removing, each a CommandBoundary
 * bound to CommandManager.Current with the matching CommandOperationType. Edit and remove take the
 * owner id at construction. Add passes null for it, so UpdateCommand must be called later to fill
 * OwnerId.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Category
{
    public class CommandAddCategory : CommandBoundary, ICategoryCommandPostUpdate
    {
        internal CommandAddCategory(CommandOwner? owner)
            : base(null, CommandManager.Current, owner, null, CommandOperationType.Add, true, true)
        {
        }

        public void UpdateCommand(int? id)
        {
            OwnerId = id;
        }
    }

    public class CommandEditCategory : CommandBoundary, ICategoryCommand
    {
        internal CommandEditCategory(CommandOwner? owner, int? ownerId)
            : base(null, CommandManager.Current, owner, ownerId, CommandOperationType.Update, true, true)
        {
        }
    }

    public class CommandRemoveCategory : CommandBoundary, ICategoryCommand
    {
        internal CommandRemoveCategory(CommandOwner? owner, int? ownerId)
            : base(null, CommandManager.Current, owner, ownerId, CommandOperationType.Delete, true, true)
        {
        }
    }
}
