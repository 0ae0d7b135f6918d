/*
 * Collects center and radius edits for each spot and turns them into undo entries, then saves the
 * story once edits have stopped arriving for the timer delay. Each Register call merges its edit
 * into a dictionary keyed by spot id while holding _changesLock, then restarts a one-shot timer,
 * so a burst of edits leads to a single save. When the timer fires on a thread-pool thread, the
 * handler replays both dictionaries in timestamp order through AlbumWalkUndoHelper. It then saves
 * the tap file found for the media, refreshes the media's modified time and hash, and clears the
 * pending changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using FTM.Shared.AlbumWalk.Interfaces;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.AlbumWalk;

public class AlbumWalkSpotChangeAggregator : IAlbumWalkSpotChangeAggregator
{
    private readonly IAlbumWalkTapFilePool _tapFilePool;
    private readonly IMedia _tapMedia;
    
    #region Constructors

    public AlbumWalkSpotChangeAggregator(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia)
    {
        _tapFilePool = tapFilePool;
        _tapMedia = tapMedia;
        _centerChanges = new Dictionary<string, (string oldCenter, string newCenter, DateTime timestamp)>();
        _radiusChanges = new Dictionary<string, (double oldRadius, double newRadius, DateTime timestamp)>();
        
        // The timer starts disabled and does not repeat, so it runs only after a registration
        // restarts it, and it fires once per restart.
        _awStorySaveTimer.Enabled = false;
        _awStorySaveTimer.AutoReset = false;
        _awStorySaveTimer.Elapsed += _awStorySaveDelay_Elapsed;
    }

    #endregion

    #region Public methods and helpers

    public void RegisterCenterChange(string spotId, string oldCenter, string newCenter)
    {
        // An edit that leaves the center unchanged, including null to null, records nothing and
        // does not restart the timer.
        if (string.Equals(oldCenter, newCenter)) return;

        lock (_changesLock)
        {
            // Repeated edits to one spot are merged: the first old value is kept, and the new
            // value and timestamp come from the latest edit. For example, A to B and then B to C
            // is stored as A to C.
            if (_centerChanges.TryGetValue(spotId, out var oldEntry))
            {
                _centerChanges[spotId] = (oldEntry.oldCenter, newCenter, DateTime.Now);
            }
            else
            {
                _centerChanges[spotId] = (oldCenter, newCenter, DateTime.Now);
            }
        }
        RestartSaveStoryTimer();
    }

    public void RegisterRadiusChange(string spotId, double oldRadius, double newRadius)
    {
        // Math.Abs of a difference is below double.Epsilon only when the difference is zero, so
        // only exactly equal radii are skipped.
        if (Math.Abs(oldRadius - newRadius) < double.Epsilon) return;

        lock (_changesLock)
        {
            if (_radiusChanges.TryGetValue(spotId, out var oldEntry))
            {
                _radiusChanges[spotId] = (oldEntry.oldRadius, newRadius, DateTime.Now);
            }
            else
            {
                _radiusChanges[spotId] = (oldRadius, newRadius, DateTime.Now);
            }
        }
        RestartSaveStoryTimer();
    }

    #endregion
    
    #region Helper methods

    /// <summary>
    /// Stopping and then starting the timer resets the full interval. Edits at 0, 400 and 900 ms
    /// therefore cause one save, at about 1900 ms.
    /// </summary>
    private void RestartSaveStoryTimer()
    {
        _awStorySaveTimer.Stop();
        _awStorySaveTimer.Start();
    }
    
    #endregion

    #region Timer
    
    private void _awStorySaveDelay_Elapsed(object sender, ElapsedEventArgs e)
    {
        lock (_changesLock)
        {
            // If nothing is pending, the handler returns before saving or touching the file time
            // and hash.
            if (!_centerChanges.Any() && !_radiusChanges.Any()) return;

            var sortedCenters = _centerChanges
                .Select(x => (id: x.Key, oldCenter: x.Value.oldCenter, newCenter: x.Value.newCenter, timestamp: x.Value.timestamp))
                .OrderBy(x => x.timestamp);
            var sortedRadii = _radiusChanges
                .Select(x => (id: x.Key, oldRadius: x.Value.oldRadius, newRadius: x.Value.newRadius, timestamp: x.Value.timestamp))
                .OrderBy(x => x.timestamp);
            // Merges the two lists, each sorted by time, so that center and radius undo entries
            // are registered in the order the edits were last made.
            using (var centerIt = sortedCenters.GetEnumerator())
            using (var radiusIt = sortedRadii.GetEnumerator())
            {
                var hasNextCenter = centerIt.MoveNext();
                var hasNextRadius = radiusIt.MoveNext();
                while (hasNextCenter || hasNextRadius)
                {
                    if (!hasNextRadius)
                    {
                        AlbumWalkUndoHelper.RegisterCenterChange(_tapFilePool, _tapMedia,
                            centerIt.Current.id, centerIt.Current.oldCenter, centerIt.Current.newCenter);
                        hasNextCenter = centerIt.MoveNext();
                    }
                    else if (!hasNextCenter)
                    {
                        AlbumWalkUndoHelper.RegisterRadiusChange(_tapFilePool, _tapMedia, 
                            radiusIt.Current.id, radiusIt.Current.oldRadius, radiusIt.Current.newRadius);
                        hasNextRadius = radiusIt.MoveNext();
                    }
                    else
                    {
                        // On equal timestamps the radius change is registered first, because the
                        // strict less-than sends ties to the else branch.
                        if (centerIt.Current.timestamp < radiusIt.Current.timestamp)
                        {
                            AlbumWalkUndoHelper.RegisterCenterChange(_tapFilePool, _tapMedia, 
                                centerIt.Current.id, centerIt.Current.oldCenter, centerIt.Current.newCenter);
                            hasNextCenter = centerIt.MoveNext();
                        }
                        else
                        {
                            AlbumWalkUndoHelper.RegisterRadiusChange(_tapFilePool, _tapMedia, 
                                radiusIt.Current.id, radiusIt.Current.oldRadius, radiusIt.Current.newRadius);
                            hasNextRadius = radiusIt.MoveNext();
                        }
                    }
                }
            }
            // The save runs only after every pending change has been registered, so a single
            // SaveStory writes them all. If no tap file is found, the save is skipped, but the
            // time and hash are still refreshed.
            var tapFile = AlbumWalkUndoHelper.FindTapFile(_tapFilePool, _tapMedia);
            tapFile?.SaveStory();
            // Reads the file's write time after the save, so the media records the time of the
            // file it just wrote.
            _tapMedia.FileModifiedTime = File.GetLastWriteTimeUtc(_tapMedia.Filename);
            if(_tapMedia is IMediaServiceContainer hashService) hashService.GetHashService()?.UpdateFileHash();
            // Cleared only after the save; edits made during it wait for the lock and are kept for the next save.
            _centerChanges.Clear();
            _radiusChanges.Clear();
        }
    }
    #endregion

    #region Private data

    /// <summary>
    /// A System.Timers.Timer with an interval of AwStorySaveTimerDelay milliseconds, which is one
    /// second.
    /// </summary>
    private readonly Timer _awStorySaveTimer = new(AwStorySaveTimerDelay);
    private readonly IDictionary<string, (string oldCenter, string newCenter, DateTime timestamp)> _centerChanges;
    private readonly IDictionary<string, (double oldRadius, double newRadius, DateTime timestamp)> _radiusChanges;
    private const int AwStorySaveTimerDelay = 1000;
    private readonly object _changesLock = new();
    #endregion
}
