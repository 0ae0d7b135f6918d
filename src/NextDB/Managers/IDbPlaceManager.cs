using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The places of the tree.</summary>
    public interface IDbPlaceManager
    {
        /// <summary>A place row was added, changed or removed; column [1] of the values is the encoded name.</summary>
        event EventHandler<DataEventArgs> PlaceSaved;

        int ObjectsCount { get; }

        /// <summary>Lookups by name and reference counts.</summary>
        DbPlaceProvider PlaceProvider { get; }

        /// <summary>Adds and saves a place of that name (stored encoded).</summary>
        IDbPlace CreatePlace(IPlaceName name);

        IDbPlace Get(int id);

        IList<IDbPlace> GetAll();

        /// <summary>
        /// Ids and encoded names of count places from the offset (in id order), read through a
        /// connection of their own, so they may be read on a background thread.
        /// </summary>
        IList<DbPlaceNameEntry> GetRangOfPlaces(int offset, int count);

        /// <summary>Ids and encoded names of all places, read like GetRangOfPlaces.</summary>
        IEnumerable<DbPlaceNameEntry> EnumerateAllObjectsUsingNonMainDbAccessor();

        /// <summary>The places sorted by the text of their names; the list follows later changes.</summary>
        Task<IUpdatableSortedList<IDbPlace>> GetSortedByName(bool ascending);

        /// <summary>The ids of the places of the person's facts and of the facts of the person's relationships.</summary>
        IEnumerable<int> GetPlacesAssociatedWithPerson(int personId);

        bool PersonHasAssociatedPlaces(int personId);

        void RemoveObject(IDbDataObject place);
    }

    /// <summary>The id and the encoded name of a place, as read apart from the place's row object.</summary>
    public sealed class DbPlaceNameEntry
    {
        public DbPlaceNameEntry(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; }

        /// <summary>The encoded place name.</summary>
        public string Name { get; }
    }
}

// FtmPlaceManager imports these namespaces; nothing in them is used yet.
namespace FTM.Data.NextDB.Translate { }
namespace FTM.Data.NextDB.Migration { }
