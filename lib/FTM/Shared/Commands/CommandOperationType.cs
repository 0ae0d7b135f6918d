/*
 * Lists the kinds of change a command step makes; a boundary given no type takes None (0).
 */
namespace FTM.Shared.Commands
{
    /// <summary>The kind of change a command step makes.</summary>
    public enum CommandOperationType
    {
        None = 0,
        Add,
        Create,
        /// <summary>
        /// An alias with Create's value, not a separate kind; the other upper-case names work
        /// alike.
        /// </summary>
        CREATE = Create,
        Insert,
        INSERT = Insert,
        Edit,
        Change,
        Modify,
        Update,
        UPDATE = Update,
        Replace,
        Manipulate,
        Delete,
        DELETE = Delete,
        Utility,
        SaveChanges,
        SaveAndCloseChanges,
        DeleteAndSaveChanges,
    }
}
