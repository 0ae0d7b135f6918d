/*
 * Manages the tags of a single container object on top of the database tag and tag-link managers.
 * The container is held through a weak reference, so once it is collected this manager reports no
 * tags and a count of zero. Tags are attached to and detached from the container through tag
 * links, while deleting a tag removes the tag itself, and only when nothing links to it. A handler
 * on the database TagSaved event evicts deleted tags from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;


namespace FTM.Data
{
    internal class FtmTagManager<DBT> : TagManager where DBT : IDbDataObject
    {
        /// <summary>
        /// Weak so this manager does not keep its container alive; every use has to check
        /// TryGetTarget first.
        /// </summary>
        private WeakReference<BaseManaged23<DBT>> _container;

        private IManagersProvider _managersProvider;
        private IDbTagManager _dbTagManager;
        private IDbTagLinkManager _dbTagLinkManager;

        public FtmTagManager(IManagersProvider managersProvider, BaseManaged23<DBT> container)
            : base(CacheFactory.CreateDefaultCache<ITag>())
        {
            _managersProvider = managersProvider;
            _container = new WeakReference<BaseManaged23<DBT>>(container);
            _dbTagManager = _managersProvider.NextDB.DbTagManager;
            _dbTagLinkManager = _managersProvider.NextDB.DbTagLinkManager;

            // A plain event subscription: the database tag manager keeps this manager reachable
            // until Dispose unsubscribes.
            _dbTagManager.TagSaved += DB_TagSaved;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dbTagManager.TagSaved -= DB_TagSaved;
            }

            base.Dispose(disposing);
        }

        public IDbTagManager DbManager
        {
            get
            {
                return _dbTagManager;
            }
        }

        private void DB_TagSaved(object sender, DataEventArgs e)
        {
            // A save event without new values marks a deletion; the cached entry, if any, is
            // removed and disposed when it implements IDisposable.
            if (e.NewValues == null)
            {
                // if e.NewValues is null, the object is being deleted, so remove it from cache.
                string key = Cache != null ? GetCacheKey(e.Data.ID) : null;
                if (key != null)
                {
                    (Cache.Remove(key) as IDisposable)?.Dispose();
                }
            }
        }

        protected override Tag InnerDelete(ITag item)
        {
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }

            FtmTag tagItem = (FtmTag)item;

            // A tag still linked to any object is not deleted, and null is returned instead.
            if (!_dbTagLinkManager.HasAssociatedObject(tagItem.Record))
            {
                // The copy is made before RemoveObject so the caller still gets the deleted tag's
                // values as a plain Tag.
                Tag removedTag = new Tag();
                removedTag.ID = item.ID;
                removedTag.Name = item.Name;
                removedTag.IsSystem = item.IsSystem;
                removedTag.Color = item.Color;
                removedTag.Emphasize = item.Emphasize;
                
                _dbTagManager.RemoveObject(tagItem.Record);
                return removedTag;
            }
            else
            {
                return null;
            }
        }

        protected override IList<ITag> InnerGetAll()
        {
            BaseManaged23<DBT> container;
            // A collected container yields an empty list rather than an error.
            if(!_container.TryGetTarget(out container))
            {
                return new List<ITag>();
            }

            return new List<IDbTag>(_dbTagManager.GetTags(container.Record))
                .ConvertAll(dbTag => Inflate(dbTag.ID, dbTag));
        }

        protected override ITag InnerGet(TagID id)
        {
            ITag t = null;
            IDbTag dbTag = _dbTagManager.Get(id);

            if (dbTag != null)
            {
                t = Inflate(dbTag.ID, dbTag);
            }
            
            return t;
        }

        public override ITag Attach(ITag item)
        {
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }

            BaseManaged23<DBT> container;
            // If the container is gone, taggable is null and the duplicate-name check is skipped.
            ITaggable taggable = _container.TryGetTarget(out container) ? container as ITaggable : null;
            // Names are compared with string ==, which is case-sensitive and ordinal, so a second
            // tag with exactly the same name on this container throws.
            if (taggable != null && taggable.Tags.Find(t => t.Name == item.Name) != null)
            {
                throw new InvalidOperationException("Container already has a tag with this name");
            }

            IDbTag newTag = ((FtmTag)item).Record;
            // The link is written only while the container is alive, but the inflated tag is
            // returned either way.
            if(_container.TryGetTarget(out container))
            {
                _dbTagLinkManager.AttachTag(container.Record, newTag);
            }

            return Inflate(newTag.ID, newTag);
        }

        public override ITag Detach(ITag item)
        {
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }
            BaseManaged23<DBT> container;
            if (_container.TryGetTarget(out container))
            {
                // Only a tag the container currently has, matched by ID, is detached; any other
                // tag returns null.
                if ((container as ITaggable).Tags.Find(t => t.ID == item.ID) != null)
                {
                    IDbTag removedTag = ((FtmTag)item).Record;
                    _dbTagLinkManager.DetachTag(container.Record, removedTag);
                    return item;
                }
            }

            return null;
        }

        protected override ITag InnerInflate(TagID id, object dbObj)
        {
            return new FtmTag(_managersProvider, dbObj as IDbTag);
        }

        public override int Count
        {
            get
            {
                BaseManaged23<DBT> container;
                if (!_container.TryGetTarget(out container))
                {
                    return 0;
                }
                else
                {
                    // The count comes from the database tag manager for the container's record,
                    // not from the cache.
                    return DbManager.GetTagsCount(container.Record);
                }
            }
        }
    }
}
