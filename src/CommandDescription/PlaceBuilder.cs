/*
 * Describes adding, deleting and editing a place as history nodes. A place's coordinates are
 * encoded inside its Name value, and the helpers decode the old and new Name values to compare the
 * text and the location separately. Display-name changes are handled apart from this. In an edit,
 * the title node is null when no node was added.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;

namespace FTM.Data.CommandDescription
{
    internal class PlaceBuilder : BaseBuilder<IDbPlace>, IFtmHistoryCommandDescBuilder
    {
        public PlaceBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbPlace place, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(place);

            string placeTitle = GetTitle(place);
            // On add, several independent nodes may apply, so a variant node collects them. If
            // none apply, it stays empty.
            VariantNode vDescNode = new VariantNode();
            if (!string.IsNullOrEmpty(placeTitle))
            {
                vDescNode.Add(new TNode("PLE", new UNode(placeTitle)));
            }

            // On add there is no old Name, so the old coordinates are null and any new pair with
            // both values counts as a location change.
            if (IsPlaceLocationChanged(data, out var newLat, out var newLon) && newLat != null && newLon != null)
            {
                vDescNode.Add(new TNode("PLEL", new UNode(placeTitle),
                    new FNode(Function.Location, new UNode(newLat.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                        new UNode(newLon.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)))));
            }

            string newDisplayName = data.GetNewValueOrDefault<string>(nameof(IDbPlace.DisplayName));
            if (!string.IsNullOrEmpty(newDisplayName))
            {
                vDescNode.Add(new TNode("PLESN", new UNode(placeTitle), new UNode(newDisplayName)));
            }

            descNode = vDescNode;
        }

        protected override void GetDescriptionForDeleteInternal(IDbPlace place, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(place);

            string placeTitle = GetTitle(place);
            descNode = new TNode("PLD", new UNode(placeTitle));
        }

        protected override void GetDescriptionForEditInternal(IDbPlace place, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            string placeTitle = GetTitle(place);

            // The name and location checks run only when Name changed, because both are decoded
            // from that one column.
            if (data.IsChanged(nameof(IDbPlace.Name)))
            {
                if (IsPlaceNameChanged(data))
                {
                    descNode.Add(new TNode("PLE", new UNode(placeTitle)));
                }

                if (IsPlaceLocationChanged(data, out var newLat, out var newLon))
                {
                    if (newLat != null && newLon != null)
                    {
                        descNode.Add(new TNode("PLEL", new UNode(placeTitle),
                            new FNode(Function.Location, new UNode(newLat.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                                new UNode(newLon.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)))));
                    }
                    else
                    {
                        // When the location changed but the new latitude or longitude is missing,
                        // it is reported as a removed location.
                        descNode.Add(new TNode("PLDL", new UNode(placeTitle)));
                    }
                }
            }

            if (data.IsChanged(nameof(IDbPlace.DisplayName)))
            {
                string newDisplayName = data.GetNewValueOrDefault<string>(nameof(IDbPlace.DisplayName));
                if (!string.IsNullOrEmpty(newDisplayName))
                {
                    descNode.Add(new TNode("PLESN", new UNode(placeTitle), new UNode(newDisplayName)));
                }
                else
                {
                    // A null or empty new display name is reported as removed.
                    descNode.Add(new TNode("PLDSN", new UNode(placeTitle)));
                }
            }

            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(place);
        }

        private static bool IsPlaceNameChanged(NewOldData data)
        {
            // The comparison uses the decoded name's text, so a change in coordinates alone inside
            // Name does not count as a name change.
            var oldNameObj = data.GetOldValueOrDefault<string>(nameof(IDbPlace.Name))?.DecodePlaceName();
            var oldName = oldNameObj?.ToString();
            var newNameObj = data.GetNewValueOrDefault<string>(nameof(IDbPlace.Name))?.DecodePlaceName();
            var newName = newNameObj?.ToString();

            return oldName != newName;
        }

        private static bool IsPlaceLocationChanged(NewOldData data, out float? newLat, out float? newLon)
        {
            var oldNameObj = data.GetOldValueOrDefault<string>(nameof(IDbPlace.Name))?.DecodePlaceName();
            float? oldLat = oldNameObj?.Latitude;
            float? oldLon = oldNameObj?.Longitude;
            

            var newNameObj = data.GetNewValueOrDefault<string>(nameof(IDbPlace.Name))?.DecodePlaceName();
            newLat = newNameObj?.Latitude;
            newLon = newNameObj?.Longitude;

            // The nullable comparisons count two nulls as equal. For example, old null/null and
            // new null/null gives false, while old null and new 49.5 gives true.
            if (oldLat == newLat && oldLon == newLon)
            {
                return false;
            }

            return true;
        }
    }
}
