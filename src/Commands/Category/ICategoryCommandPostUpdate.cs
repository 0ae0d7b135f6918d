/*
 * Extends ICategoryCommand with an UpdateCommand taking a nullable integer id.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Category
{
    public interface ICategoryCommandPostUpdate : ICategoryCommand
    {
        void UpdateCommand(int? id);
    }
}
