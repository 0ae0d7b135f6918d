/*
 * Builds a relationship boundary owned by Family with no id that records an Update, with its title
 * and description chosen by whether child relationships are involved. Callers report the outcome
 * through Update, which moves the owner to the single relationship when at most one changed.
 * CancelCommand forwards to the base Cancel.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Relationship
{
    public class CommandRelations : CommandBoundary, IRelationshipCommand, System.IDisposable
    {
        private readonly bool _childRelationship;

        public CommandRelations(bool childRelationship) :
            base(null, CommandOwner.Family, null, CommandOperationType.Update)
        {
            _childRelationship = childRelationship;
            // The flag picks the title template once here, and Update reuses it to pick the
            // matching description template.
            var templateString = _childRelationship ? "CRT" : "RT";
            CommandCreatorHelper.SetTitle(this, CommandCreatorHelper.ToTemplateNode(templateString));
        }

        public void CancelCommand()
        {
            Cancel();
        }

        public void Update(int count, int? lastRelationshipId)
        {
            string templateString;
            // Example: a count of 3 with child relationships gives CRCM filled with 3, and the
            // owner stays Family with no id; a count of 0 or 1 falls to the else branch.
            if (count > 1)
            {
                templateString = _childRelationship ? "CRCM" : "RCM";
                CommandCreatorHelper.SetDescription(this,
                    CommandCreatorHelper.ToTemplateNode(templateString, count));
            }
            else
            {
                templateString = _childRelationship ? "CRC" : "RC";

                // Owner and id move to the single relationship, and a null lastRelationshipId
                // leaves OwnerId null.
                Owner = CommandOwner.Relationship;
                OwnerId = lastRelationshipId;
                CommandCreatorHelper.SetDescription(this,
                    CommandCreatorHelper.ToTemplateNode(templateString));
            }
        }
    }
}
