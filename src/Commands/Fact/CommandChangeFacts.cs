/*
 * Edits several facts of a person, with the title and description set once at construction from a
 * fact count.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandChangeFacts : CommandBoundary, IChangeFactCommand
    {
        internal CommandChangeFacts( int count )
            : base( null, CommandManager.Current, CommandOwner.Person, null, CommandOperationType.Edit, true, false )
        {
            // A count of 3 picks "FDCM" with 3, while 1, 0 or a negative count picks "FDC".
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("FT"), count > 1 ? CommandCreatorHelper.ToTemplateNode("FDCM", count) : CommandCreatorHelper.ToTemplateNode("FDC"));
        }
    }
}
