/*
 * Caches one tap file per media file name. Each tap file is created on first request, together
 * with its own spot-change aggregator, and the pool remembers which media it came from. The
 * indexer fills two maps, path to tap file and tap file to media, and GetAssociatedMedia reads the
 * second map. The Clear overloads dispose cached tap files and remove them from the path map.
 * Disposing the pool clears it and then drops the path map.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using FTM.Shared;
using FTM.Shared.AlbumWalk;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.Utilities;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.AlbumWalk;
public class AlbumWalkTapFilePool : IAlbumWalkTapFilePool, IDisposable
{
    #region Public properties
    
    public IAlbumWalkTapFile this[IMedia tapMedia]
    {
        get
        {
            // A null media or a blank file name returns null and caches nothing.
            var resourceKey = tapMedia?.Filename;
            if (string.IsNullOrWhiteSpace(resourceKey))
            {
                return null;
            }

            if (_tapCache.TryGetValue(resourceKey, out var value))
            {
                return value;
            }
            // The aggregator is given this pool and the media so that, when it saves, it can find
            // the tap file again through AlbumWalkUndoHelper.
            var spotChangeAggregator = new AlbumWalkSpotChangeAggregator(this, tapMedia);
            value = new AlbumWalkTapFile(resourceKey, spotChangeAggregator);
            _tapCache.Add(resourceKey, value);
            _mediaCache.Add(value, tapMedia);
            return value;
        }
    }

    #endregion
    
    #region Public methods

    public IMedia GetAssociatedMedia(IAlbumWalkTapFile tapFile)
    {
        return _mediaCache.TryGetValue(tapFile, out var media) ? media : null;
    }
    
    #endregion

    #region Constructor
    
    public AlbumWalkTapFilePool()
    {
        _tapCache = new ConcurrentDictionary<string, IAlbumWalkTapFile>();
        _mediaCache = new ConcurrentDictionary<IAlbumWalkTapFile, IMedia>();
    }
    
    #endregion

    #region Cache management
    
    public void Clear()
    {
        try
        {
            foreach (var kvp in _tapCache)
            {
                // Disposes only entries that implement IIsDisposed and are not yet disposed. Any
                // exception stops the loop and is swallowed, and in that case the map is not
                // cleared.
                if (kvp.Value is IIsDisposed {IsDisposed: false})
                {
                    kvp.Value.Dispose();
                }
            }

            _tapCache.Clear();
        }
        catch (Exception)
        {
        }
    }

    public void Clear(string tapFilePath)
    {
        if (tapFilePath == null)
        {
            return;
        }

        if (!_tapCache.TryGetValue(tapFilePath, out var tapFile))
        {
            return;
        }

        // The entry is removed before it is disposed, so later lookups for this path build a fresh
        // tap file.
        _tapCache.Remove(tapFilePath);
        if (tapFile is IIsDisposed disposableTapFile && !disposableTapFile.IsDisposed)
        {
            disposableTapFile.Dispose();
        }
    }
    
    #endregion

    #region Dispose

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Clear();
            // From here on the path map is null, so the indexer and both Clear overloads must not
            // be used after Dispose.
            _tapCache = null;

            System.Diagnostics.Debug.WriteLine("AlbumWalkTapFilePool disposed");
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    
    #endregion

    #region Private properties

    private IDictionary<string, IAlbumWalkTapFile> _tapCache;
    // To map each IAlbumWalkTapFile to it's associated IMedia
    private IDictionary<IAlbumWalkTapFile, IMedia> _mediaCache;
    #endregion
}
