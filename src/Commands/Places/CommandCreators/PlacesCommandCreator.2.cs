/*
 * Builds place commands for deleting, editing, combining, resolving and locating places, plus
 * adding descriptions to linked facts. Most factories construct the command with the place id and
 * then set the place name as the owner title and a template with parameters as the description,
 * using the shared helper extensions. The generic overloads pick the class by comparing the type
 * argument with known command types.
 */
using System;
using FTM.Data.Commands.Places;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Properties;
using TaldaTor.Shared.Interfaces;
using System.Globalization;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Places.CommandCreators
{
    public static class PlacesCommandCreator
    {
        public static IPlaceCommand Create<T>(IPlace place)
            where T : class, IPlaceCommand
        {
            // Casts the place ID to int and forwards to the name-based overload below, so the
            // result is null for an unhandled type.
            return Create<T>(place.Name, (int)place.ID);
        }

        public static CommandEditPlaceLocation CreateCommandEditPlaceLocation(IPlace place, float lat, float lon)
        {
            CommandEditPlaceLocation cmd = new CommandEditPlaceLocation((int)place.ID);

            string placeName = place.Name.ToString();

            // Latitude and longitude are formatted with the invariant culture, so 51.5f becomes
            // "51.5" with a dot whatever the locale, and both go into a Location function node.
            BaseNode geoNode = Function.Location.ToFunctionNode(
                lat.ToString(CultureInfo.InvariantCulture),
                lon.ToString(CultureInfo.InvariantCulture));

            cmd.SetTitleAndDescription(placeName.ToOwnerNode(), "PLEL".ToTemplateNode(placeName, geoNode));

            return cmd;
        }

        public static CommandEditPlaceShortName CreateCommandEditPlaceShortName(IPlace place, string newShortName)
        {
            CommandEditPlaceShortName cmd = new CommandEditPlaceShortName((int)place.ID);

            string placeName = place.Name.ToString();
            cmd.SetTitleAndDescription(placeName.ToOwnerNode(), "PLESN".ToTemplateNode(placeName, newShortName));

            return cmd;
        }

        public static CommandEditPlace CreateCommandEditPlaceNameForManyLinkedObjects(IPlaceName placeName, int? placeId)
        {
            var cmd = new CommandEditPlace(placeId);
            // The title is the fixed PL resource text, not the place name, because the edit is
            // labelled for many linked objects.
            cmd.SetTitleAndDescription(Templates.PL.ToOwnerNode(), "PLE".ToTemplateNode(placeName.ToString()));
            return cmd;
        }

        public static IPlaceCommand Create<T>(IPlaceName placeName, int placeId)
            where T : class, IPlaceCommand
        {
            // This stays null when no branch matches, and the "as" cast then returns null as well.
            CommandBoundary cmd = null;

            Type resultType = typeof(T);

            string placeCommandName = placeName.ToString();
            if (resultType == typeof(CommandDeletePlace))
            {
                cmd = new CommandDeletePlace(placeId);
                cmd.SetTitleAndDescription(placeCommandName.ToOwnerNode(), "PLD".ToTemplateNode(placeCommandName));
            }
            else if (resultType == typeof(CommandDeletePlaceLocation))
            {
                cmd = new CommandDeletePlaceLocation(placeId);
                cmd.SetTitleAndDescription(placeCommandName.ToOwnerNode(), "PLDL".ToTemplateNode(placeCommandName));
            }
            else if (resultType == typeof(CommandDeletePlaceShortName))
            {
                cmd = new CommandDeletePlaceShortName(placeId);
                cmd.SetTitleAndDescription(placeCommandName.ToOwnerNode(), "PLDSN".ToTemplateNode(placeCommandName));
            }
            else if (resultType == typeof(CommandEditPlace))
            {
                cmd = new CommandEditPlace(placeId);
                cmd.SetTitleAndDescription(placeCommandName.ToOwnerNode(), "PLE".ToTemplateNode(placeCommandName));
            }

            return cmd as IPlaceCommand;
        }

        public static ISourceDestinationPlaceCommand Create<T>(IPlace dest, IPlace src)
            where T : ISourceDestinationPlaceCommand
        {
            // The type argument is ignored, so a combine command is always built.
            CommandCombinePlaces cmd = new CommandCombinePlaces();

            string destCommandText = dest.ToString();
            string srcCommandText = src.ToString();

            // The template receives the source first and then the destination, which is the
            // reverse of the method's parameter order.
            cmd.SetTitleAndDescription("PL".ToTemplateNode(), "PLR".ToTemplateNode(srcCommandText, destCommandText));
            return cmd;
        }

        public static IResolvePlacesCommand Create<T>()
            where T : class, IResolvePlacesCommand
        {
            // The resolve command is returned without a title or description being set.
            return new CommandResolvePlaces();
        }

        public static CommandAddFactDescriptionToLinkedFacts Create(IPlace place, string description, int itemsCount)
        {
            CommandAddFactDescriptionToLinkedFacts cmd = new CommandAddFactDescriptionToLinkedFacts(place.ID);

            // The template gets the description text first and then the count of affected items as
            // invariant-culture text.
            cmd.SetTitleAndDescription(place.Name.ToString().ToOwnerNode(), "FADC".ToTemplateNode(description, itemsCount));

            return cmd;
        }
    }
}
