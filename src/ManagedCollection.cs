/*
 * A Collection<T> that raises an event after each insert, removal, replacement or clear, so
 * subscribers can track changes to the list. Handlers run after the base change has been made. The
 * removed or replaced item is read beforehand so it can be passed to them.
 */
using FTM.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FTM.Data
{
    class ManagedCollection<T> : Collection<T>
    {
        public event EventHandler<EventArgs<T>> ItemAdded;
        public event EventHandler<EventArgs<T>> ItemRemoved;
        public event EventHandler<EventArgs<Replacement<T>>> ItemReplaced;
        public event EventHandler<EventArgs> ItemsCleared;

        public ManagedCollection()
        { }

        /// <summary>
        /// The given list is wrapped, not copied, as Collection&lt;T&gt; does, so both views share
        /// their contents, but only changes made through this collection raise events.
        /// </summary>
        public ManagedCollection(IList<T> list)
            : base(list)
        {
        }

        #region Collection overrides

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnItemAdded(new EventArgs<T>(item));
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);

            OnItemRemoved(new EventArgs<T>(item));
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);

            OnItemReplaced(new EventArgs<Replacement<T>>(new Replacement<T>(old, item)));

        }

        /// <summary>
        /// Clearing raises one ItemsCleared event and no ItemRemoved event for the individual
        /// items.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            OnItemsCleared(new EventArgs());
        }

        #endregion

        #region event raisers

        /// <summary>
        /// Each raiser checks for subscribers first, because invoking an event with no handlers
        /// would throw.
        /// </summary>
        protected void OnItemAdded(EventArgs<T> e)
        {
            if (ItemAdded != null)
            {
                ItemAdded(this, e);
            }
        }

        protected void OnItemRemoved(EventArgs<T> e)
        {
            if (ItemRemoved != null)
            {
                ItemRemoved(this, e);
            }
        }

        protected void OnItemReplaced(EventArgs<Replacement<T>> e)
        {
            if (ItemReplaced != null)
            {
                ItemReplaced(this, e);
            }

        }

        protected void OnItemsCleared(EventArgs e)
        {
            if (ItemsCleared != null)
            {
                ItemsCleared(this, e);
            }

        }

        #endregion

        // You can't sort better in all cases. This simple sort shouldn't be used for public lists.
        public void Sort(Comparison<T> comparison)
        {
            (base.Items as List<T>).Sort(comparison);
        }
    }
}
