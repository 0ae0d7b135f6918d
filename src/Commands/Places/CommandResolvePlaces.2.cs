/*
 * Boundary command that counts place resolutions and retitles itself as each one arrives through
 * PlaceResolved.
 */
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared.Places;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;

namespace FTM.Data.Commands.Places
{
	public class CommandResolvePlaces : CommandBoundary, IResolvePlacesCommand
    {
        private bool IsGroupAction { get; set; }

        internal CommandResolvePlaces()
            : base(null, CommandManager.Current, CommandOwner.Fact, null, CommandOperationType.Change, true) { }

        private int _count;

        public void PlaceResolved(string suggestedPlaceName, IPlace place)
        {
            // One resolution, e.g. to place 7, owns the command by that place and titles it with
            // the suggested name; the second switches to a fact-owned group with no id and the PL
            // title, and every later call only updates the PLRNC count, e.g. 3. place is
            // dereferenced only on the first call.
            _count++;
            if (_count > 1)
            {
                CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("PLRNC", _count));
                if (IsGroupAction)
                {
                    return;
                }

                Owner = CommandOwner.Fact;
                OwnerId = null;
                CommandCreatorHelper.SetTitle(this, CommandCreatorHelper.ToTemplateNode("PL"));
                IsGroupAction = true;
            }
            else
            {
                Owner = CommandOwner.Place;
                OwnerId = place.ID;
                CommandCreatorHelper.SetTitleAndDescription(this, suggestedPlaceName.ToOwnerNode(), CommandCreatorHelper.ToTemplateNode("PLRN"));
            }
        }
    }
}
