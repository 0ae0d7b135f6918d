/*
 * Merge update contract that takes only a title; it is not disposable.
 */
namespace FTM.Data.Commands.Merge
{
    public interface IMergeCommandPostUpdateTitle
    {
        void UpdateCommand(string title);
    }
}
