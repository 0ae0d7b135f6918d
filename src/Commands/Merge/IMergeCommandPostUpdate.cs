/*
 * Disposable merge command exposing IsUpdated, an UpdateCommand with an id and two names, and
 * CancelCommand.
 */
using System;

namespace FTM.Data.Commands.Merge
{
    public interface IMergeCommandPostUpdate : IDisposable
    {
        bool IsUpdated { get; }
        void UpdateCommand(int? id, string targetPersonName, string mergePersonName);
        void CancelCommand();
    }
}
