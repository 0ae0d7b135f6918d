using System;
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// The manager pattern of the shared model, written once: the public calls of
    /// <see cref="ManagerBase{TId, TItem, TData}"/> check read-only, go through a cache of items
    /// and call the protected Inner* methods that a concrete manager implements over its storage.
    /// An item is built once per id (<see cref="Inflate"/>) and kept in the cache until it is
    /// deleted or the cache is flushed; a manager made without a cache builds a new object each time.
    /// </summary>
    /// <typeparam name="TKey">The cache key type (see <see cref="GetCacheKey"/>).</typeparam>
    public abstract class CachedManager<TId, TKey, TItem, TData> : ManagerBase<TId, TItem, TData>
        where TItem : class
        where TData : class
    {
        /// <param name="cache">The cache of items, or null for none.</param>
        protected CachedManager(MyCache<TKey, TItem> cache)
        {
            Cache = cache;
        }

        /// <summary>The items built so far, by cache key; null when the manager keeps none.</summary>
        protected MyCache<TKey, TItem> Cache { get; }

        /// <summary>The cache key of an id; null (or default) means the item is not cached.</summary>
        protected abstract TKey GetCacheKey(TId id);

        // ---- what a concrete manager implements over its storage ----

        /// <summary>Creates the stored object of an item and returns the item (through <see cref="Inflate"/>).</summary>
        protected abstract TItem InnerCreate(TData data);

        /// <summary>Removes the stored object of an item and returns the item's data as it was; null when nothing was removed.</summary>
        protected abstract TData InnerDelete(TItem item);

        /// <summary>Reads the item with this id from the storage (through <see cref="Inflate"/>); null when there is none.</summary>
        protected abstract TItem InnerGet(TId id);

        /// <summary>Reads every item from the storage (through <see cref="Inflate"/>).</summary>
        protected abstract IList<TItem> InnerGetAll();

        /// <summary>Builds the item object for a stored object (called once per id while the item stays cached).</summary>
        protected abstract TItem InnerInflate(TId id, object dbObj);

        /// <summary>The items that match; by default every item is tested.</summary>
        protected virtual IList<TItem> InnerFindAll(Predicate<TItem> match) => base.FindAll(match);

        // ---- the cache ----

        /// <summary>
        /// The cached item of this id, or else the item built by <see cref="InnerInflate"/> from the
        /// stored object <paramref name="dbObj"/> (then cached).
        /// </summary>
        protected TItem Inflate(TId id, object dbObj)
        {
            TKey key = Cache != null ? GetCacheKey(id) : default(TKey);
            bool cached = key != null && !EqualityComparer<TKey>.Default.Equals(key, default(TKey));
            if (cached && Cache.TryGetValue(key, out var item) && item != null)
                return item;

            item = InnerInflate(id, dbObj);
            if (item == null || !cached)
                return item;

            // Another thread may have built the same item meanwhile: keep the first one.
            var kept = Cache.GetOrAdd(key, item);
            if (!ReferenceEquals(kept, item))
                (item as IDisposable)?.Dispose();
            return kept;
        }

        /// <summary>Empties the cache; <paramref name="disposeItems"/> also disposes the items it held.</summary>
        public virtual void FlushCache(bool disposeItems)
        {
            if (Cache == null) return;
            var items = Cache.RemoveAll();
            if (disposeItems)
                foreach (var item in items)
                    (item as IDisposable)?.Dispose();
        }

        public override void ForceCleanup()
        {
            FlushCache(false);
        }

        /// <summary>The id of an item, when the item tells it.</summary>
        protected virtual bool TryGetID(TItem item, out TId id)
        {
            if (item is IIdentifiable<TId> identifiable)
            {
                id = identifiable.ID;
                return true;
            }
            id = default(TId);
            return false;
        }

        // ---- the public calls ----

        /// <summary>Creates an item from its data; null when nothing was created (read-only, empty data).</summary>
        public TItem Create(TData data)
        {
            if (IsReadOnly) return null;
            return InnerCreate(data);
        }

        /// <summary>Deletes the item; its cached object leaves the cache and is disposed.</summary>
        public TData Delete(TItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (IsReadOnly) return null;
            var data = InnerDelete(item);
            if (data != null && Cache != null && TryGetID(item, out var id))
            {
                var key = GetCacheKey(id);
                if (key != null)
                    (Cache.Remove(key) as IDisposable)?.Dispose();
            }
            return data;
        }

        /// <summary>The cached item of this id, or else the item read from the storage.</summary>
        public override TItem Get(TId id)
        {
            if (Cache != null)
            {
                var key = GetCacheKey(id);
                if (key != null && Cache.TryGetValue(key, out var item) && item != null)
                    return item;
            }
            return InnerGet(id);
        }

        public override IList<TItem> GetAll() => InnerGetAll();

        public override IList<TItem> FindAll(Predicate<TItem> match)
        {
            if (match == null) throw new ArgumentNullException(nameof(match));
            return InnerFindAll(match);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                FlushCache(true);
            base.Dispose(disposing);
        }
    }
}
