/*
 * Renames or replaces a place and repoints the facts that refer to it.
 */
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using System;

namespace FTM.Data
{
    public static class PlaceExtensions
    {
        /// <summary>
        /// If Find returns another place (different ID) for the new name, each referencing fact is
        /// moved to it through EditFact, this place is deleted, and the other place is returned.
        /// Otherwise, even when Find returns this same place, the place is renamed and each fact
        /// still goes through EditFact with it. References that are not facts are skipped.
        /// </summary>
        public static IPlace EditName(this IPlace place, IPlaceName newPlacename, IDataService manager)
        {
            IPlace newPlace = manager.Places.Find(newPlacename);
            if (newPlace!= null)
            {
                PlaceID oldID = place.ID;
                if (!oldID.Equals(newPlace.ID))
                {
                    foreach (object item in manager.Places.GetReferences(place, false))
                    {
                        if (item is IFact fact)
                        {
                            BusinessRules.Facts.EditFact(fact, new FactData { Place = newPlace }, FactMember.Place, manager);
                        }
                    }
                    manager.Places.Delete(place);
                    return newPlace;
                }
            }
            newPlace = place;
            place.Name = newPlacename;
            foreach (object item in manager.Places.GetReferences(place, false))
            {
                if (item is IFact fact)
                {
                    BusinessRules.Facts.EditFact(fact, new FactData { Place = newPlace }, FactMember.Place, manager);
                }
            }
            return newPlace;
        }

        public static void ReplaceWith(this IPlace src, IPlace dest, PlaceManager places)
        {
            // A matching ID returns early, so a place is never deleted as its own replacement.
            if (dest.ID == src.ID)
            {
                return;
            }

            // Unlike EditName, facts are repointed here by direct assignment rather than through
            // EditFact, and each reference is cast to IFact.
            foreach (IFact item in places.GetReferences(src, false))
            {
                item.Place = dest;
            }
            places.Delete(src);
        }
    }
}
