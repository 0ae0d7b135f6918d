/*
 * Base for objects that wrap a database record behind an identifier and a data manager. It
 * implements IEditableObject by taking a snapshot of the record's Data on the first BeginEdit,
 * writing that snapshot back on CancelEdit and saving the record on EndEdit, with a virtual hook
 * run after each of the three calls. OnRecordSaved lets a derived class swap in a freshly saved
 * record and raise a change notification for all properties.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using TaldaTor.Shared.Interfaces;
using FTM.Data.DB;
using FTM.Shared;

namespace FTM.Data
{
    public abstract class BaseManaged<TID, DBT> : IIdentifiable<TID>, IEditableObject, INotifyPropertyChanged, IDisposable
        where DBT : IDbDataObject
    {
        protected TID _id;
        protected DataManager _manager;
        private DBT _dbObj;

        protected bool _editing;
        /// <summary>
        /// Snapshot of the record's Data taken by BeginEdit; EndEdit clears it, but CancelEdit
        /// leaves it in place.
        /// </summary>
        protected object[] _memento;

        internal BaseManaged(TID id, DataManager manager, DBT dbObj)
        {
            _id = id;
            _manager = manager;
            _dbObj = dbObj;
        }

        /// <summary>
        /// Only a save event with no old values and some new values replaces the wrapped record
        /// with e.Data. Every event then raises PropertyChanged with an empty name, which binding
        /// clients read as all properties changed.
        /// </summary>
        internal virtual void OnRecordSaved(DataEventArgs e)
        {
            // currently only supporting top level change notification.
            if (e.OldValues == null && e.NewValues != null)
            {
                Record = (DBT)e.Data;
            }
            this.NotifyPropertyChanged(string.Empty);
        }

        public DataManager Manager
        {
            get
            {
                return _manager;
            }
        }

        public TID ID
        {
            get
            {
                return _id;
            }
        }

        TID IIdentifiable<TID>.ID
        {
            get
            {
                return this.ID;
            }
        }

        internal virtual DBT Record
        {
            get
            {
                return _dbObj;
            }
            set
            {
                _dbObj = value;
            }
        }

        /// <summary>
        /// Requires the derived class to implement IContainer&lt;T, T1&gt;; otherwise the as cast
        /// yields null and the GetAll call throws NullReferenceException.
        /// </summary>
        protected T Find<T, T1>(Predicate<T> match)
        {
            return _manager.Find((this as IContainer<T, T1>).GetAll(), match);
        }

        protected System.Collections.Generic.IList<T> FindAll<T, T1>(Predicate<T> match)
        {
            return _manager.FindAll((this as IContainer<T, T1>).GetAll(), match);
        }

        protected virtual void OnBeginEdit() { }
        protected virtual void OnCancelEdit() { }
        protected virtual void OnEndEdit() { }

        void IEditableObject.BeginEdit()
        {
            // Nested BeginEdit calls keep the first snapshot, so CancelEdit returns to the state
            // from before the outermost edit began.
            if (!_editing)
            {
                _editing = true;
                _memento = _dbObj.Data;
            }
            OnBeginEdit();
        }

        void IEditableObject.CancelEdit()
        {
            if (_editing)
            {
                _editing = false;
                _dbObj.Data = _memento;
            }
            OnCancelEdit();
        }

        void IEditableObject.EndEdit()
        {
            // The record is saved only while an edit is open; an EndEdit without a matching
            // BeginEdit just runs the hook.
            if (_editing)
            {
                _dbObj.Save();
                _memento = null;
                _editing = false;
            }
            OnEndEdit();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private void VerifyProperty(string propertyName)
        {
            Type type = GetType();
            if (type.GetProperty(propertyName) == null)
            {
                string.Format(GlobalStrings.IsNotAPublicPropertyOf, propertyName, type.Name);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
