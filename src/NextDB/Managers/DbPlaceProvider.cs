using System;
using FTM.Data.DF.DataObjectProvider;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>Place lookups that answer from the place and fact tables without loading rows.</summary>
    public class DbPlaceProvider
    {
        private readonly DbPlaceManager _manager;

        internal DbPlaceProvider(DbPlaceManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// The id of the place stored under that encoded name; when there is none, the first place
        /// (by id) whose name has the same text with another code or location. Throws
        /// ObjectNotFoundException when no place has that text.
        /// </summary>
        public long GetIdByPlaceName(string encodedName)
        {
            if (encodedName == null) throw new ObjectNotFoundException("A place without a name is not stored.");
            int id = _manager.FindIdByName(encodedName);
            if (id <= 0) throw new ObjectNotFoundException("No place is named '" + encodedName + "'.");
            return id;
        }

        /// <summary>The number of facts that name the place.</summary>
        public long GetCountOfReferencesToPlace(PlaceID placeId)
        {
            return _manager.CountReferencingFacts((int)placeId);
        }
    }
}
