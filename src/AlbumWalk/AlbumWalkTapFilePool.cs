/*
 * Caches one tap file per media file path and keeps a map from each tap file back to its media.
 * Create builds a tap file with its own spot-change aggregator, the album of the parent node, and
 * a lazy list that resolves siblings through Create only when an entry is read. CreateTemporary
 * builds tap files with no aggregator or media mapping, and replaces cached entries that are no
 * longer valid. Clear disposes cached tap files and empties the path cache; Dispose runs Clear and
 * then drops the cache.
 */
using FTM.Shared.AlbumWalk;
using FTM.Shared.AlbumWalk.Interfaces;
using TaldaTor.Shared.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace FTM.Data.AlbumWalk
{
    public class AlbumWalkTapFilePool : IAlbumWalkTapFilePool, IDisposable
    {
        /// <summary>
        /// Keyed by tap file path; entries from Create and CreateTemporary share it.
        /// </summary>
        private IDictionary<string, IAlbumWalkTapFile> _tapCache;
        private IDictionary<IAlbumWalkTapFile, IMedia> _mediaCache;
        private DataManager _dataManager;

        public AlbumWalkTapFilePool(TaldaTor.Shared.Interfaces.IDataService dataManager)
        {
            _tapCache = new ConcurrentDictionary<string, IAlbumWalkTapFile>();
            _mediaCache = new ConcurrentDictionary<IAlbumWalkTapFile, IMedia>();
            _dataManager = dataManager as DataManager;
        }

        /// <summary>
        /// Never a plain lookup: returns the cached tap file or creates and caches one.
        /// </summary>
        public IAlbumWalkTapFile this[IMedia tapMedia] => Create(tapMedia);

        private IAlbumWalkTapFile Create(IMedia tapMedia)
        {
            var tapFilePath = tapMedia?.Filename;
            if (string.IsNullOrWhiteSpace(tapFilePath))
                return null;

            // A cached entry is returned here whether or not it is still valid, unlike in
            // CreateTemporary.
            if (_tapCache.TryGetValue(tapFilePath, out var tapFile))
                return tapFile;

            // The aggregator gets this pool and the media, so its undo helpers can find the same
            // tap file again.
            AlbumWalkSpotChangeAggregator spotChangeAggregator = new AlbumWalkSpotChangeAggregator(this, tapMedia);
            IAWTapAlbum album = null;
            if (tapMedia.Parent is IFtmAwNodeContainer container)
            {
                album = container.FtmAwNode?.AWAlbum;
            }
            // Position among the parent's children; 0 when there is no parent.
            int index = tapMedia.Parent?.ChildMedia.IndexOf(tapMedia) ?? 0;

            Func<int, Task<IAlbumWalkTapFile>> createAlbumWalkTapFileTask = 
                i => 
                { 
                    // Each sibling goes through Create, so it comes from the cache once built.
                    return Task.FromResult(Create(tapMedia.Parent.ChildMedia[i])); 
                }
            ;

            IReadOnlyList<Task<IAlbumWalkTapFile>> tapsLazyandUnmodifiable =
                new LazyReadOnlyList<Task<IAlbumWalkTapFile>>(createAlbumWalkTapFileTask, tapMedia.Parent?.ChildMedia?.Count ?? 0);

            tapFile = new AlbumWalkTapFile(tapFilePath, spotChangeAggregator, album, tapsLazyandUnmodifiable, index, GetPersonByGuids);
            _tapCache.Add(tapFilePath, tapFile);
            _mediaCache.Add(tapFile, tapMedia);

            return tapFile;
        }

        public IAlbumWalkTapFile CreateTemporary(string tapFilePath, 
            IAWTapAlbum album = null, 
            IReadOnlyList<Task<IAlbumWalkTapFile>> albumStoriesLazy = null, 
            int indexInAlbum = 0)
        {
            if (string.IsNullOrWhiteSpace(tapFilePath))
                return null;

            if (_tapCache.TryGetValue(tapFilePath, out var tapFile))
                if (tapFile.IsValid)
                    return tapFile;

            tapFile = new AlbumWalkTapFile(
                tapFilePath, 
                null, 
                album,
                albumStoriesLazy, 
                indexInAlbum,
                GetPersonByGuids);

            // Overwrites any invalid cached entry with the new one.
            _tapCache[tapFilePath] = tapFile;

            return tapFile;
        }

        /// <summary>
        /// Maps person GUIDs to people; returns an empty dictionary when the data manager or any
        /// link in the chain is missing.
        /// </summary>
        private IDictionary<Guid, IPerson> GetPersonByGuids(params Guid[] guids)
        {
            return _dataManager?.NextDB
                ?.DbPersonManager?.GetPersonIdsByGuids(guids)
                ?.ToDictionary(c => c.Key, c => _dataManager?.People?.Get(c.Value))
                ?? new Dictionary<Guid, IPerson>();
        }

        public IMedia GetAssociatedMedia(IAlbumWalkTapFile tapFile)
        {
            // Only tap files built by Create have an entry; others give null.
            return _mediaCache.TryGetValue(tapFile, out var media) ? media : null;
        }

        public void Clear()
        {
            // Any exception during disposal is swallowed, and the cache is then left as it was.
            try
            {
                foreach (var tapFile in _tapCache)
                {
                    // The as-cast gives null for entries that do not implement IIsDisposed, and
                    // null == false is false, so those entries are not disposed.
                    if ((tapFile.Value as IIsDisposed)?.IsDisposed == false)
                    {
                        tapFile.Value.Dispose();
                    }
                }

                _tapCache.Clear();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void Clear(string tapFilePath)
        {
            if (tapFilePath == null)
                return;

            if (!_tapCache.TryGetValue(tapFilePath, out var tapFile))
                return;

            // The entry is removed before disposal, so later lookups build a new tap file.
            _tapCache.Remove(tapFilePath);
            if ((tapFile as IIsDisposed)?.IsDisposed == false)
            {
                tapFile.Dispose();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed state (managed objects)
                Clear();
                _tapCache = null;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
