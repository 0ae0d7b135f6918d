/*
 * Moves a fact's place into its description and is titled by the owner's name. Update chooses
 * between a single-fact description and a multi-fact one.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandMovePlaceToDescription : CommandFactBase
    {
        internal CommandMovePlaceToDescription( IFact fact )
            : base( fact, CommandOperationType.Edit )
        {
            SetTitleByOwnerName();
        }

        public void Update( string description, int count = 1 )
        {
            // A count of 4 sets the generic "FT" title and "FMPDM" with the text and 4. A count of
            // 1, 0 or less keeps the owner title and uses "FMPD".
            if (count > 1)
            {
                CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("FT"), CommandCreatorHelper.ToTemplateNode("FMPDM", description, count));
            }
            else
            {
                CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FMPD", description));
            }
        }
    }
}
