/*
 * Edits a name fact by passing the new person name through the base edit command's text rules,
 * then replacing the title and description.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandEditNameFact : CommandEditFact
    {
        internal CommandEditNameFact( IFact fact )
            : base( fact )
        {
        }

        public void Update( IPersonName newName )
        {
            if (newName is null)
            {
                return;
            }

            // An empty name string can make the base Update choose Delete.
            FactData newFactData = new FactData { Text = new Text( newName.ToString() ) };
            Update( newFactData, FactMember.Text );

            // This overwrites the title and description the base Update just set, but keeps any
            // operation type it changed.
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToConstantNode(newFactData.Text?.Text), CommandCreatorHelper.ToTemplateNode("FNCFT", CommandCreatorHelper.ToConstantNode(this.Fact!.ToString()), CommandCreatorHelper.ToConstantNode(newName.ToString())));
        }
    }
}
