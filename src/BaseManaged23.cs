/*
 * Wraps one database data object of type DBT, either supplied at construction or fetched lazily
 * from a DbDataManager by ID, and exposes it to data binding through IEditableObject and
 * INotifyPropertyChanged. Every access to the wrapped object goes through Record, which loads it
 * on first read. BeginEdit snapshots Record.Data, CancelEdit writes that snapshot back, and
 * EndEdit saves. OnRecordSaved adopts a newly inserted object and reports all properties as
 * changed.
 */
namespace FTM.Data {
  using DB;
  using NextDB.Managers;
  using System;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.Reflection;
  using FTM.Shared;

  /// <summary>
  /// Generic class representing a database record
  /// </summary>
  [SuppressMessage("ReSharper", "InconsistentNaming")]
  public abstract class BaseManaged23<DBT> : IEditableObject, INotifyPropertyChanged, IDisposable
    where DBT : IDbDataObject {

    private int _id;
    private DbDataManager _dbManager;
    private DBT _dbObj;
    protected bool _editing;
    protected object[] _memento;

    internal BaseManaged23(DBT dbObj) {
      if (dbObj == null) {
        throw new ArgumentNullException("dbObj", "type of the argument is " + typeof(DBT).ToString());
      }
      this._dbObj = dbObj;
    }

    /// <summary>
    /// With this constructor the object stays unloaded until Record is first read, so dbManager
    /// must be non-null by then.
    /// </summary>
    internal BaseManaged23(int id, DbDataManager dbManager) {
      this._id = id;
      this._dbManager = dbManager;
      this._dbObj = default(DBT);
    }

    internal virtual void OnRecordSaved(DataEventArgs e) {
      // A save with new values but no old ones is treated as an insert, and the event's Data
      // replaces the held object so later ID reads come from it.
      if (e.OldValues == null && e.NewValues != null)
        // This object was recently added into DB
        this.Record = (DBT)e.Data;

      NotifyPropertyChanged(string.Empty); // Means that all properties has been changed
    }

    public int ID {
      get {
        // ID returns the stored id until the object is loaded and then the object's own ID, so
        // reading ID never triggers a database fetch.
        if (this._dbObj == null) return this._id;
        else return this._dbObj.ID;
      }
    }

    public virtual DBT Record {
      get {
        if (this._dbObj == null) {
          // Fetched only once; later reads return the cached object without using the manager.
          this._dbObj = (DBT)this._dbManager.GetDataObject(this._id);
        }
        return this._dbObj;
      }
      set { this._dbObj = value; }
    }

    #region IEditableObject interface implementation
    protected virtual void OnBeginEdit() { }
    protected virtual void OnCancelEdit() { }
    protected virtual void OnEndEdit() { }
    
    void IEditableObject.BeginEdit() {
      // The guard keeps the first snapshot if BeginEdit is called again before the edit ends.
      if (!_editing) {
        _editing = true;
        _memento = Record.Data;
      }
      OnBeginEdit();
    }

    void IEditableObject.CancelEdit() {
      if (_editing) {
        _editing = false;
        DBT record = Record;
        record.Data = _memento;
      }
      OnCancelEdit();
    }

    void IEditableObject.EndEdit() {
      // Saving happens only when an edit is in progress, while the OnEndEdit hook below runs
      // either way.
      if (_editing) {
        Record.Save();
        _memento = null;
        _editing = false;
      }
      OnEndEdit();
    }
    #endregion

    #region INotifyPropertyChanged interface implementation
    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged(string propertyName) {
      if (PropertyChanged != null)
        this.PropertyChanged(this,
          new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    #region Debug only

    /// <summary>
    /// Verify that passed parameter is a public property name of derived class
    /// </summary>
    /// <param name="propertyName">Name of the property to verify</param>
    [Conditional("DEBUG")]
    void VerifyProperty(string propertyName) {
      Type t = this.GetType();
      if (t.GetProperty(propertyName) == null) {
        String.Format(GlobalStrings.IsNotAPublicPropertyOf, propertyName,
          t.Name);
      }
    }

    #endregion

    protected virtual void Dispose(bool disposing) {
    }

    public void Dispose() {
      this.Dispose(true);
    }

  }
}
