/*
 * Builds place commands and labels them. Most are titled with the place name and described by a
 * template key that also receives that name. The generic overloads choose the concrete command
 * from the type argument, while the named methods each build one fixed class. Each place name is
 * converted to a string once and reused for both the title and the template.
 */
using FTM.Data.Commands.CommandCreators;
using TaldaTor.Shared.Interfaces;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places.CommandCreators;

public static class PlacesCommandCreator
{
    public static IPlaceCommand Create<T>(IPlace place) where T : class, IPlaceCommand
    {
        // Passes the place's name and ID on to the IPlaceName overload.
        return Create<T> (place.Name, place.ID);
    }

    public static CommandEditPlaceLocation CreateCommandEditPlaceLocation(IPlace place)
    {
        var cmd = new CommandEditPlaceLocation(place.ID);
        var placeName = place.Name.ToString();
        cmd.SetTitleAndDescription(placeName.ToOwnerNode(), "PLCL".ToTemplateNode(placeName));
        return cmd;
    }

    public static CommandEditPlaceShortName CreateCommandEditPlaceShortName(IPlace place)
    {
        var cmd = new CommandEditPlaceShortName(place.ID);
        var placeName = place.Name.ToString();
        cmd.SetTitleAndDescription(placeName.ToOwnerNode(), "PLCSN".ToTemplateNode(placeName));
        return cmd;
    }

    public static CommandEditPlace CreateCommandEditPlaceNameForManyLinkedObjects(IPlaceName placeName, int? placeId)
    {
        var cmd = new CommandEditPlace(placeId);
        // Here the title is the resource text Properties.Templates.PL rather than a place name,
        // and the place ID may be null.
        cmd.SetTitleAndDescription(Properties.Templates.PL.ToOwnerNode(), "PLE".ToTemplateNode(placeName.ToString()));
        return cmd;
    }

    public static IPlaceCommand Create<T>(IPlaceName placeName, int placeId) where T : class, IPlaceCommand
    {
        CommandBoundary? result = null;
        var tType = typeof(T);
        var pnString = placeName.ToString();
        if (tType == typeof(CommandDeletePlace))
        {
            result = new CommandDeletePlace(placeId);
            result.SetTitleAndDescription(pnString.ToOwnerNode(), "PLD".ToTemplateNode(pnString));
        }
        else if (tType == typeof(CommandDeletePlaceLocation))
        {
            result = new CommandDeletePlaceLocation(placeId);
            result.SetTitleAndDescription(pnString.ToOwnerNode(), "PLDL".ToTemplateNode(pnString));
        }
        else if (tType == typeof(CommandDeletePlaceShortName))
        {
            result = new CommandDeletePlaceShortName(placeId);
            result.SetTitleAndDescription(pnString.ToOwnerNode(), "PLDSN".ToTemplateNode(pnString));
        }
        else if (tType == typeof(CommandEditPlace))
        {
            result = new CommandEditPlace(placeId);
            result.SetTitleAndDescription(pnString.ToOwnerNode(), "PLE".ToTemplateNode(pnString));
        }

        return (IPlaceCommand) result!;
    }

    public static ISourceDestinationPlaceCommand Create<T>(IPlace dest, IPlace src) 
        where T : ISourceDestinationPlaceCommand
    {
        // The type argument does not choose the class here: the command is always
        // CommandCombinePlaces. Its template receives the source name first, then the destination
        // name.
        var result = new CommandCombinePlaces();
        result.SetTitleAndDescription("PL".ToTemplateNode(), 
            "PLR".ToTemplateNode(src.ToString(), dest.ToString()));
        return result;
    }

    public static IResolvePlacesCommand Create<T>() where T : class, IResolvePlacesCommand
    {
        // The title and description are left unset, because CommandResolvePlaces sets them as
        // places are resolved.
        return new CommandResolvePlaces();
    }

    public static CommandAddFactDescriptionToLinkedFacts Create(IPlace place, string description, int itemsCount)
    {
        var command = new CommandAddFactDescriptionToLinkedFacts(place.ID);
        // The template receives the description text and then the item count, with the count
        // formatted in the invariant culture.
        command.SetTitleAndDescription(place.Name.ToString().ToOwnerNode(), "FADC".ToTemplateNode(description, itemsCount));
        return command;
    }
}
