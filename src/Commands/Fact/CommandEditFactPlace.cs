/*
 * Edits a fact's place and is titled by the owner's name. Update always uses "FEP" with the new
 * place text, even for a null place, and never switches the command to Delete.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandEditFactPlace : CommandFactBase
    {
        internal CommandEditFactPlace( IFact fact )
            : base( fact, CommandOperationType.Edit )
        {
            SetTitleByOwnerName();
        }

        public void Update( IPlaceName? newPlaceName )
        {
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FEP", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!), newPlaceName?.ToString()));
        }
    }
}
