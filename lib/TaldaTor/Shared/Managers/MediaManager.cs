using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TaldaTor.Shared.CustomDataProviders;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// The media of an owner (a person, a fact, a source) or of the whole tree (which also has
    /// folders). The deep calls also reach the media of the owner's parts (its facts, its citations).
    /// </summary>
    public abstract class MediaManager : Manager2<MediaID, IMedia, MediaData>
    {
        protected MediaManager(MyCache<IMedia> cache) : base(cache)
        {
        }

        /// <summary>The media of the owner, with <paramref name="deep"/> also those of its parts.</summary>
        public IList<IMedia> GetAll(bool deep) => InnerGetAll(deep);

        /// <summary>The media of the owner and, when deep, of its parts; by default only the owner's own.</summary>
        protected virtual IList<IMedia> InnerGetAll(bool deep) => InnerGetAll();

        /// <summary>The number of media of the owner and of its parts.</summary>
        public virtual int CountAll => GetAll(true).Count;

        public virtual bool HasItems => Count > 0;

        /// <summary>The media with this persistent id (PID), or null.</summary>
        public virtual IMedia FindMedia(MediaID pid) => Find(media => media.PID == pid);

        /// <summary>The media stored under this file name, or null.</summary>
        public IMedia FindByFileName(string fileName, bool ignoreCase)
        {
            long id = GetMediaIdByFileName(fileName, ignoreCase);
            return id > 0 ? Get((MediaID)(int)id) : null;
        }

        /// <summary>The id of the media stored under this file name; 0 or less when there is none.</summary>
        protected abstract long GetMediaIdByFileName(string fileName, bool ignoreCase);

        /// <summary>The links of a media to its owners, sorted by the owners' titles.</summary>
        public abstract Task<IMediaLinksSortedByOwnerList> GetReferencesSortedByOwnerTitle(int mediaId, string personNameFormat, CancellationToken token = default(CancellationToken));

        /// <summary>The media as linked to each of its owners (only the tree's media list knows every link).</summary>
        public virtual IList<IMedia> GetReferences(IMedia media)
        {
            throw new NotSupportedException(GetType().Name + " does not know the other owners of a media.");
        }

        /// <summary>Creates a media folder (only the tree's media list has folders).</summary>
        public virtual IMedia CreateFolder(string caption, int parentFolderId)
        {
            throw new NotSupportedException(GetType().Name + " has no folders.");
        }

        /// <summary>The ids of the default folders of this name (only the tree's media list has folders).</summary>
        public virtual HashSet<int> GetDefaultFoldersIdsFromDefaultName(string defaultName)
        {
            throw new NotSupportedException(GetType().Name + " has no folders.");
        }
    }
}
