/*
 * Builds an edit command on one fact with the title and description fixed at construction. The
 * title is the owner name or the generic title, and the description is "FEPF" over the fact's type
 * label.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandSetPreferredFact : CommandFactBase
    {
        internal CommandSetPreferredFact( IFact fact )
            : base( fact, CommandOperationType.Edit )
        {
            CommandCreatorHelper.SetTitleAndDescription(this, GenerateTitleByOwnerName(), CommandCreatorHelper.ToTemplateNode("FEPF", CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, fact.Type.Label)));
        }
    }
}
