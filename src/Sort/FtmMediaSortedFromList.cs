/*
 * Presents an in-memory MediaList as a sorted list with an optional id filter. Update sorts the
 * origin list on a background task and rebuilds the filtered view. Each running task is stored in
 * _updateTasks under its id and removed by a continuation when it finishes. Every reader first
 * waits on all stored tasks, so it sees the result of any update already started. SetFilteredIds
 * stores the filter and starts Update; with null it restores the unfiltered view at once. Text
 * search is not supported here and always returns -1.
 */
namespace FTM.Data.Sort;

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using FTM.Shared;

using TaldaTor.Shared.Interfaces;

using Shared = TaldaTor.Shared;

public class FtmMediaSortedFromList : Shared.RefCountDisposable, IFtmMediaSortedList
{
    private FTM.Shared.MediaList _originMediaList;
    /// <summary>
    /// Null means no filter. Otherwise, on each Update these ids are kept (Include) or dropped
    /// (Exclude).
    /// </summary>
    private IList<int> _filterredIds;
    /// <summary>
    /// Starts as the very same instance as the origin list, so sorting the origin also reorders
    /// this view until a filter builds a separate list.
    /// </summary>
    private IList<IMedia> _filterredMediaList;
    /// <summary>
    /// Keyed by Task.Id. Entries are added in Update and removed by its continuation.
    /// </summary>
    private ConcurrentDictionary<int, Task> _updateTasks;

    public int Count
    {
        get
        {
            // ToArray takes a snapshot, so tasks added or removed during the wait don't disturb
            // the enumeration.
            Task.WaitAll(_updateTasks.Values.ToArray());
            return _filterredMediaList.Count;
        }
    }
    public bool HasImages
    {
        get 
        { 
            Task.WaitAll(_updateTasks.Values.ToArray());
            return _filterredMediaList.Any(x => FTM.Shared.ImageUtils.IsImage(x.Filename));
        }
    }
    public bool HasTaps
    {
        get
        {
            Task.WaitAll(_updateTasks.Values.ToArray());
            return _filterredMediaList.Any(x => FTM.Shared.ImageUtils.IsTap(x.Filename));
        }
    }
    
    public int FindFirstIndex(string searchedText) => -1;
    public int FindNextIndex(string searchedText, int index) => -1;
    public int FindPrevIndex(string searchedText, int index) => -1;
    
    public IMedia this[int index]
    {
        get 
        {
            Task.WaitAll(_updateTasks.Values.ToArray());
            return _filterredMediaList[index]; 
        }
    }

    public FtmMediaSortedFromList(FTM.Shared.MediaList originMediaList)
    {
        _originMediaList = originMediaList;
        _filterredMediaList = _originMediaList;
        _updateTasks = new ();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Lets pending rebuilds finish before the lists are cleared. This clears the MediaList
            // handed to the constructor, not a copy.
            Task.WaitAll(_updateTasks.Values.ToArray());
            _updateTasks = null;
            _originMediaList?.Clear();
            _originMediaList = null;
            _filterredIds?.Clear();
            _filterredIds = null;
            _filterredMediaList?.Clear();
            _filterredMediaList = null;
        }
    }

    public int GetObjectIdByIndex(int index)
    {
        Task.WaitAll(_updateTasks.Values.ToArray());
        var mediaId = 0;
        // An out-of-range index or a null entry yields 0 instead of throwing.
        if (index >= 0 && index < _filterredMediaList.Count)
        {
            mediaId = (int)(_filterredMediaList[index]?.ID ?? 0);
        }
        return mediaId;
    }

    public int IndexOf(int itemId)
    {
        Task.WaitAll(_updateTasks.Values.ToArray());
        // Finds the first media with that id, then its position by IndexOf; returns -1 when there
        // is none.
        var media = _filterredMediaList.FirstOrDefault(m => m?.ID == (MediaID)itemId);
        if (media == null)
        {
            return -1;
        }
        return _filterredMediaList.IndexOf(media);
    }

    public bool Contains(int itemId)
    {
        Task.WaitAll(_updateTasks.Values.ToArray());
        return _filterredMediaList.Any(m => m?.ID == (MediaID)itemId);
    }

    public IList<int> GetOrderedIDs()
    {
        Task.WaitAll(_updateTasks.Values.ToArray());
        // Null entries are skipped, so a position in this list can differ from the matching index
        // of the indexer.
        return _filterredMediaList.Where(m => m != null).Select(m => (int)m.ID).ToList();
    }

    public Task Update()
    {
        var task = Task.Factory.StartNew(() => {
            _originMediaList.Sort();
            // Reads the field once so the whole rebuild uses one filter, even if SetFilteredIds
            // replaces it meanwhile.
            var filterredIds = _filterredIds;
            if (filterredIds != null)
            {
                // Example: Include with ids {3, 7} keeps only media 3 and 7, in sorted origin
                // order, while Exclude keeps all others. Each check scans the id list, so cost
                // grows with media count times id count.
                _filterredMediaList = FilterMode == SortedList.FilterMode.Include
                    ? _originMediaList.Where(m => filterredIds.Contains((int)m.ID)).ToList()
                    : _originMediaList.Where(m => !filterredIds.Contains((int)m.ID)).ToList();
            }
            else
            {
                _filterredMediaList = _originMediaList;
            }
        });
        // Once registered, the task blocks every reader until this rebuild completes.
        _updateTasks[task.Id] = task;
        task.ContinueWith(ut =>
        {
            if (Task.CurrentId.HasValue)
            {
                _updateTasks.TryRemove(ut.Id, out var _);
            }
        });
        return task;
    }

    /// <summary>
    /// Does nothing: this view changes only through Update or SetFilteredIds.
    /// </summary>
    public void UpdateRecord(long recordID)
    {
    }

    public IList<int> GetFilteredIds()
    {
        return _filterredIds;
    }

    public Task SetFilteredIds(IList<int> filteredIds, SortedList.FilterMode filterMode = SortedList.FilterMode.Include)
    {
        // Set before Update starts, so the background task reads the new mode.
        this.FilterMode = filterMode;
        _filterredIds = filteredIds;
        if (_filterredIds != null)
        {
            return Update();
        }
        else
        {
            // A null filter restores the unfiltered view synchronously, without sorting or
            // waiting.
            _filterredMediaList = _originMediaList;
        }
        return Task.CompletedTask;
    }

    public SortedList.FilterMode FilterMode { get; private set; }

    bool IFtmSortedList<IMedia>.IsDisposed => IsDisposed;
}
