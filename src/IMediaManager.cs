/*
 * Media access: the associated media list, conversion from a database media file, and async sorted
 * list and count queries sharing filter, depth, distinct and cancellation parameters, all of them
 * defaulted.
 */
using System.Collections.Generic;
using System.Threading;
using FTM.Data.Sort;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IMediaManager
    {
	    IList<IMedia> GetAssociatedMedia();
        IMedia FromDbMediaFile(IDbMediaFile mediaFile);

        Task<IFtmMediaSortedList> GetSortedAssociatedMedia(MediaFileFilter filter = MediaFileFilter.None, bool deep = true,
                                                           bool distinct = false, CancellationToken ct = default);


        Task<long> GetAssociatedMediaCount(MediaFileFilter filter = MediaFileFilter.None, bool deep = true, bool distinct = false,
                                           CancellationToken ct = default);
    }
}
