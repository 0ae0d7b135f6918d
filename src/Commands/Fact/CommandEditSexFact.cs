/*
 * Edits a sex fact. The new value is stored as text through the base text rules, and the
 * description is then rewritten to show the old and new sex.
 */
using FTM.Data.Commands.CommandCreators;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandEditSexFact : CommandEditFact
    {
        internal CommandEditSexFact( IFact fact )
            : base( fact )
        {
        }

        public void Update( Sex newSex )
        {
            // The enum's integer value is formatted in decimal, so a value of 2 becomes the text
            // "2".
            Update( new FactData { Text = new Text( ((int)newSex).ToString( "D" ) ) }, FactMember.Text );
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FSCFT", CommandCreatorHelper.ToSexFunctionNode(Fact!.Text!), CommandCreatorHelper.ToSexFunctionNode(newSex)));
        }
    }
}
