/*
 * Collects spot center and radius edits and replays them as undo registrations after a pause, so a
 * burst of notifications yields one entry per spot and one story save. Each Register call records
 * its change under a lock, keeping the first old value and the latest new value per spot, then
 * restarts a one-shot one-second timer. When the timer fires, the handler takes all pending
 * changes as a batch and merges the two kinds in timestamp order into AlbumWalkUndoHelper calls.
 * It then saves the story and refreshes the media's modified time and hash. Linked person changes
 * skip the timer and are applied and saved at once.
 */
using FTM.Shared.AlbumWalk.Interfaces;
using TaldaTor.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;


namespace FTM.Data.AlbumWalk
{
    /// <summary>
    /// See supplied info in IAlbumWalkSpotChangeAggregator
    /// </summary>
    /// <seealso cref="IAlbumWalkSpotChangeAggregator" />
    public class AlbumWalkSpotChangeAggregator : IAlbumWalkSpotChangeAggregator
    {
        // A timer is used to postpone the saving of the story.editor
        // If a shape gets dragged from one spot to another, that will generate multiple notifications of spot center changed
        private const int AwStorySaveTimerDelay = 1000;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler can run while
        /// Register calls are still arriving.
        /// </summary>
        private readonly Timer _awStorySaveTimer = new Timer(AwStorySaveTimerDelay);
        /// <summary>
        /// Keyed by spot id: the center before the first unsaved change, the latest center, and the
        /// time of the latest change.
        /// </summary>
        private readonly IDictionary<string, (string oldCenter, string newCenter, DateTime timestamp)> _centerChanges;
        private readonly IDictionary<string, (double oldRadius, double newRadius, DateTime timestamp)> _radiusChanges;
        /// <summary>
        /// Guards both dictionaries, which the timer thread reads and clears while callers add to
        /// them.
        /// </summary>
        private readonly object _changesLock = new object();
        private readonly IMedia _tapMedia;
        private readonly IAlbumWalkTapFilePool _tapFilePool;

        public AlbumWalkSpotChangeAggregator(IAlbumWalkTapFilePool tapFilePool, IMedia tapMedia)
        {
            _tapFilePool = tapFilePool;
            _tapMedia = tapMedia;
            _centerChanges = new Dictionary<string, (string oldCenter, string newCenter, DateTime timestamp)>();
            _radiusChanges = new Dictionary<string, (double oldRadius, double newRadius, DateTime timestamp)>();
            _awStorySaveTimer.Enabled = false;
            // With AutoReset off, each restart gives exactly one Elapsed, and the timer stays idle
            // until the next change.
            _awStorySaveTimer.AutoReset = false;
            _awStorySaveTimer.Elapsed += _awStorySaveDelay_Elapsed;
        }

        /// <summary>
        /// Stop then Start resets the countdown, so the save comes one second after the last
        /// change, not the first. Example: changes at 0, 0.4 and 0.9 s give one save at about 1.9
        /// s.
        /// </summary>
        private void RestartSaveStoryTimer()
        {
            _awStorySaveTimer.Stop();
            _awStorySaveTimer.Start();
        }

        public void RegisterCenterChange(string spotId, string oldCenter, string newCenter)
        {
            // string.Equals is true for two nulls as well, so null to null is ignored too.
            if (string.Equals(oldCenter, newCenter))
            {
                // only interested in significant changes
                return;
            }
            // Check if this spot has been added already.
            lock (_changesLock)
            {
                if (_centerChanges.TryGetValue(spotId, out var change))
                {
                    // Keeps the original old center and replaces only the new one, so A→B then B→C
                    // records A→C. The timestamp moves to the latest change, which sets its place
                    // in the replay order.
                    _centerChanges[spotId] = (change.oldCenter, newCenter, DateTime.Now);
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
            // double.Epsilon is the smallest positive double, so only radii that are exactly equal
            // are skipped.
            if (Math.Abs(oldRadius - newRadius) < double.Epsilon)
            {
                // only interesting in significant changes
                return;
            }
            // Check if this spot has been added already.
            lock (_changesLock)
            {
                if (_radiusChanges.TryGetValue(spotId, out var change))
                {
                    // Same merge as for centers: 5→7 then 7→9 records 5→9.
                    _radiusChanges[spotId] = (change.oldRadius, newRadius, DateTime.Now);
                }
                else
                {
                    _radiusChanges[spotId] = (oldRadius, newRadius, DateTime.Now);
                }
            }

            RestartSaveStoryTimer();
        }

        /// <summary>
        /// Not debounced: the old link is removed, the new one assigned and the story saved
        /// immediately. Either person may be null; with both null only the save and refresh run.
        /// </summary>
        public void RegisterLinkedPersonChange(string spotId, IPerson oldPerson, IPerson newPerson)
        {
            if (oldPerson != null)
            {
                AlbumWalkUndoHelper.RemoveLinkedPerson(_tapFilePool, _tapMedia, spotId, oldPerson);
            }

            if (newPerson != null)
            {
                AlbumWalkUndoHelper.AssignLinkedPerson(_tapFilePool, _tapMedia, spotId, newPerson);
            }

            var tapFile = AlbumWalkUndoHelper.FindTapFile(_tapFilePool, _tapMedia);
            tapFile?.SaveStory();
            // Read after the save so the media's stored time matches the file just written.
            _tapMedia.FileModifiedTime = System.IO.File.GetLastWriteTimeUtc(_tapMedia.Filename);
            (_tapMedia as IMediaServiceContainer)?.GetHashService()?.UpdateFileHash();
        }

        private void _awStorySaveDelay_Elapsed(object sender, ElapsedEventArgs e)
        {
            List<(string spotId, string oldCenter, string newCenter, DateTime timestamp)> centers;
            List<(string spotId, double oldRadius, double newRadius, DateTime timestamp)> radii;
            lock (_changesLock)
            {
                // Returns without saving when nothing is pending.
                if (!_centerChanges.Any() && !_radiusChanges.Any())
                {
                    return;
                }

                // Snapshots each kind sorted by timestamp, so the undo calls can run outside the
                // lock.
                centers = _centerChanges.Select(x => (spotId: x.Key, oldCenter: x.Value.oldCenter, newCenter: x.Value.newCenter, timestamp: x.Value.timestamp)).OrderBy(x => x.timestamp).ToList();
                radii = _radiusChanges.Select(x => (spotId: x.Key, oldRadius: x.Value.oldRadius, newRadius: x.Value.newRadius, timestamp: x.Value.timestamp)).OrderBy(x => x.timestamp).ToList();

                // Pending changes are taken as one batch; edits after this point start the next batch.
                _centerChanges.Clear();
                _radiusChanges.Clear();
            }

            using (IEnumerator<(string spotId, string oldCenter, string newCenter, DateTime timestamp)> centerEnumerator = centers.GetEnumerator())
            using (IEnumerator<(string spotId, double oldRadius, double newRadius, DateTime timestamp)> radiusEnumerator = radii.GetEnumerator())
            {
                var hasCenters = centerEnumerator.MoveNext();
                var hasRadii = radiusEnumerator.MoveNext();
                // Two-way merge by timestamp: a radius change at t=1 and a center change at t=2
                // are registered radius first. On equal timestamps the radius goes first, because
                // the comparison is strict.
                while (hasCenters || hasRadii)
                {
                    if (!hasRadii)
                    {
                        AlbumWalkUndoHelper.RegisterCenterChange(_tapFilePool, _tapMedia, 
                            centerEnumerator.Current.spotId, centerEnumerator.Current.oldCenter, centerEnumerator.Current.newCenter);
                        hasCenters = centerEnumerator.MoveNext();
                    }
                    else if (!hasCenters)
                    {
                        AlbumWalkUndoHelper.RegisterRadiusChange(_tapFilePool, _tapMedia, 
                            radiusEnumerator.Current.spotId, radiusEnumerator.Current.oldRadius, radiusEnumerator.Current.newRadius);
                        hasRadii = radiusEnumerator.MoveNext();
                    }
                    else if (centerEnumerator.Current.timestamp < radiusEnumerator.Current.timestamp)
                    {
                        AlbumWalkUndoHelper.RegisterCenterChange(_tapFilePool, _tapMedia, 
                            centerEnumerator.Current.spotId, centerEnumerator.Current.oldCenter, centerEnumerator.Current.newCenter);
                        hasCenters = centerEnumerator.MoveNext();
                    }
                    else
                    {
                        AlbumWalkUndoHelper.RegisterRadiusChange(_tapFilePool, _tapMedia, 
                            radiusEnumerator.Current.spotId, radiusEnumerator.Current.oldRadius, radiusEnumerator.Current.newRadius);
                        hasRadii = radiusEnumerator.MoveNext();
                    }
                }
            }

            // The story is saved once, after every change in the batch has been registered.
            var tapFile = AlbumWalkUndoHelper.FindTapFile(_tapFilePool, _tapMedia);
            tapFile?.SaveStory();
            _tapMedia.FileModifiedTime = System.IO.File.GetLastWriteTimeUtc(_tapMedia.Filename);
            (_tapMedia as IMediaServiceContainer)?.GetHashService()?.UpdateFileHash();
        }
    }
}
