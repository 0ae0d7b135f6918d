using System;

namespace FTM.Data.Commands.Merge
{
    /// <summary>
    /// Commands that get merge details filled in after creation, or are cancelled. IsUpdated
    /// reports whether the update has happened.
    /// </summary>
    public interface IMergeCommandPostUpdate : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the command has been updated.
        /// </summary>
        bool IsUpdated { get; }

        /// <summary>
        /// Updates the command.
        /// </summary>
        /// <param name="id">The unique ID to update.</param>
        /// <param name="targetPersonName">The name of the target person.</param>
        /// <param name="mergePersonName">The name of the merge person.</param>
        void UpdateCommand(int? id, string targetPersonName, string mergePersonName);

        /// <summary>
        /// Cancels the command.
        /// </summary>
        void CancelCommand();
    }

    /// <summary>
    /// Sets the title of a merge command after creation.
    /// </summary>
    public interface IMergeCommandPostUpdateTitle
    {
        void UpdateCommand(string title);
    }
}
