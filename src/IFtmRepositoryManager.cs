/*
 * Asynchronously returns repositories as a sorted list by name.
 */
using System.Threading.Tasks;
using FTM.Data.Sort;

namespace FTM.Data
{
    public interface IFtmRepositoryManager
    {
        Task<IFtmRepositorySortedList> GetSortedByName();
    }
}
