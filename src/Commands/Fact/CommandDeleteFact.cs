/*
 * Deletes one fact. It is titled by the owner's name, or by the generic "FT" template when no
 * owner name is known, and described with the fact's type.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandDeleteFact : CommandFactBase
    {
        internal CommandDeleteFact( IFact fact )
            : base( fact, CommandOperationType.Delete )
        {
            CommandCreatorHelper.SetTitleAndDescription(this, GenerateTitleByOwnerName(), CommandCreatorHelper.ToTemplateNode("FD", CommandCreatorHelper.ToFactTypeFunctionNode(fact)));
        }
    }
}
