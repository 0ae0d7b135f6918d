/*
 * Asynchronously returns master sources as a sorted list by title.
 */
using System.Threading.Tasks;
using FTM.Data.Sort;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmMasterSourceManager
    {
        Task<IFtmMasterSourceSortedList> GetSortedByTitle();
    }
}
