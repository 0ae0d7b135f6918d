/*
 * Gives async name-sorted places, full place names looked up by string key, and the database place
 * manager.
 */
using System.Threading.Tasks;
using TaldaTor.Shared.Interfaces;
using System.Linq;
using TaldaTor.Shared;
using FTM.Data.NextDB.Managers;

namespace FTM.Data
{
    public interface IFtmPlaceManager
    {
        Task<IFtmSortedList<IPlace>> GetSortedByName();

        ILookup<string, PlaceName> GetAllFullPlaceNames();

        IDbPlaceManager DbManager { get; }
    }
}
