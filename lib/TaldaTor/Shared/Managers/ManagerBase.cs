using System;
using System.Collections.Generic;

namespace TaldaTor.Shared
{
    /// <summary>
    /// The public face of every manager of the shared model: a collection of items of one kind
    /// (people, facts, notes, ...) that can be created from their data, read by id, listed,
    /// searched, deleted (giving back their data, for undo), and linked to or unlinked from the
    /// manager's owner.
    /// </summary>
    /// <typeparam name="TId">The id type of the items.</typeparam>
    /// <typeparam name="TItem">The item interface.</typeparam>
    /// <typeparam name="TData">The data record an item is created from and a deletion returns.</typeparam>
    public abstract class ManagerBase<TId, TItem, TData> : IDisposable
        where TItem : class
        where TData : class
    {
        bool _disposed;

        /// <summary>A read-only manager creates, deletes, attaches and detaches nothing (those calls return null).</summary>
        public virtual bool IsReadOnly => false;

        /// <summary>The number of items.</summary>
        public virtual int Count => GetAll().Count;

        /// <summary>The item with this id, or null.</summary>
        public abstract TItem Get(TId id);

        /// <summary>Every item.</summary>
        public abstract IList<TItem> GetAll();

        /// <summary>The items that match.</summary>
        public virtual IList<TItem> FindAll(Predicate<TItem> match)
        {
            if (match == null) throw new ArgumentNullException(nameof(match));
            var found = new List<TItem>();
            foreach (var item in GetAll())
                if (item != null && match(item))
                    found.Add(item);
            return found;
        }

        /// <summary>The first item that matches, or null.</summary>
        public virtual TItem Find(Predicate<TItem> match)
        {
            if (match == null) throw new ArgumentNullException(nameof(match));
            foreach (var item in GetAll())
                if (item != null && match(item))
                    return item;
            return null;
        }

        /// <summary>
        /// Links an existing item to the owner of this manager and returns it as seen from here.
        /// A manager without an owner (the tree's own lists) has nothing to link to.
        /// </summary>
        public virtual TItem Attach(TItem item)
        {
            throw new NotSupportedException(GetType().Name + " does not link items to an owner.");
        }

        /// <summary>Unlinks an item from the owner of this manager and returns it.</summary>
        public virtual TItem Detach(TItem item)
        {
            throw new NotSupportedException(GetType().Name + " does not unlink items from an owner.");
        }

        /// <summary>Drops what the manager keeps in memory (caches), so that it can be collected.</summary>
        public virtual void ForceCleanup()
        {
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
