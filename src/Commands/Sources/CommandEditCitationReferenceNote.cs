/*
 * Source command built on the create/edit base. When UpdateCommand runs, this hook sets the
 * description to a fixed template with no arguments, after the base has already set the title.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Sources
{
    public class CommandEditCitationReferenceNote : CommandCreateEditSourceBase
    {
        internal CommandEditCitationReferenceNote(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(owner, ownerId, commandType)
        {

        }

        protected override void UpdateCommandDescription()
        { 
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("SCURN"));                
        }        
    }
}
