/*
 * A command that relabels itself on each PlaceResolved call. With one resolved place it belongs to
 * that place; with two or more it becomes a journal-wide group action.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Places;

public class CommandResolvePlaces : CommandBoundary, IResolvePlacesCommand
{
    private int _count;
    private bool IsGroupAction { get; set; }
    internal CommandResolvePlaces() : base(null, CommandManager.Current, CommandOwner.Journal, null, CommandOperationType.Edit, true) { }

    public void PlaceResolved(string suggestedPlaceName, IPlace place)
    {
        _count += 1;
        // From the second call onward only the count in the description changes, so the third call
        // passes 3. The owner and title switch to the journal just once, guarded by IsGroupAction.
        if (_count > 1)
        {
            this.SetDescription("PLRNC".ToTemplateNode(_count));
            if (IsGroupAction)
                return;
            Owner = CommandOwner.Journal;
            OwnerId = null;
            this.SetTitle("PL".ToTemplateNode());
            IsGroupAction = true;
        }
        else
        {
            Owner = CommandOwner.Place;
            OwnerId = place.ID;
            this.SetTitleAndDescription(suggestedPlaceName.ToOwnerNode(), "PLRN".ToTemplateNode());
        }
    }
}
