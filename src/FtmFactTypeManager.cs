/*
 * Binds the cached fact type manager base class to the database fact type manager taken from the
 * managers provider. Get, create, delete and list all go through the database manager, and each
 * record is wrapped as an FtmFactType through Inflate. Create and delete return null when the
 * provider reports read-only. A handler on the database FactTypeSaved event, attached in the
 * constructor and detached in Dispose, forwards saves to the matching wrapper and evicts its cache
 * entry when the event carries no new values. Two static helpers copy fields between FactTypeData
 * and database records in each direction.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using FTM.Data.NextDB.Managers;

namespace FTM.Data
{
  using System.Linq;
  using DB;
  using FTM.Shared;
  using TaldaTor.Shared;
  using TaldaTor.Shared.Interfaces;

  internal class FtmFactTypeManager : FactTypeManager
  {
    private IDbFactTypeManager _dbFactTypeManager;
    private IManagersProvider _managersProvider;
    public FtmFactTypeManager(IManagersProvider managersProvider) : base(CacheFactory.CreateDefaultCache<IFactType>())
    {
      _managersProvider = managersProvider;
      // A missing provider or NextDB leaves this null, and then no event handler is attached.
      _dbFactTypeManager = managersProvider?.NextDB?.DbFactTypeManager;
      if (_dbFactTypeManager != null)
      {
        _dbFactTypeManager.FactTypeSaved += DB_FactTypeSaved;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (_dbFactTypeManager != null)
        {
          _dbFactTypeManager.FactTypeSaved -= DB_FactTypeSaved;
        }
      }
      base.Dispose(disposing);
    }

    public IDbFactTypeManager DbManager => _dbFactTypeManager;

    /// <summary>
    /// The wrapper is notified first, so it sees the save even when its cache entry is then removed
    /// and disposed.
    /// </summary>
    void DB_FactTypeSaved(object sender, DataEventArgs e)
    {
      (Get((FactTypeID)e.Data.ID) as FtmFactType)?.OnRecordSaved(e);
      if (e.NewValues == null)
      {
        var key = Cache != null ? GetCacheKey((FactTypeID)e.Data.ID) : null;
        if (key != null)
        {
          (Cache.Remove(key) as IDisposable)?.Dispose();
        }
      }
    }

    protected override IFactType InnerInflate(FactTypeID id, object dbObj)
    {
      return new FtmFactType(_managersProvider, dbObj as IDbFactType);
    }

    protected override IFactType InnerCreate(FactTypeData data)
    {
      if (_managersProvider.CheckReadOnly())
      {
        return null;
      }
      // Creation needs a Name or a Label, so data with both null or empty yields null and writes
      // nothing.
      if (!IsEmpty(data))
      {
        // The record is created with the label, then every field is copied and saved before it is
        // wrapped.
        var dbFactType = DbManager.CreateFactTypeWithName(data.Label);
        InitializeDbFactTypeWithFactTypeData(dbFactType, data);
        return Inflate((FactTypeID)dbFactType.ID, dbFactType);
      }

      return null;
    }

    protected override FactTypeData InnerDelete(IFactType item)
    {
      if (_managersProvider.CheckReadOnly())
      {
        return null;
      }
      // The snapshot is taken before removal so the caller still gets the deleted type's values.
      var ret = new FactTypeData(item);
      DbManager.RemoveObject(((FtmFactType)item).Record);
      return ret;
    }

    protected override IList<IFactType> InnerGetAll()
    {
      var list = new List<IDbFactType>(DbManager.GetAll()).ConvertAll(dbFactType => Inflate((FactTypeID)dbFactType.ID, dbFactType));
      // Sorted by display text, and string.Compare places null entries before any string.
      list.Sort((x, y) => string.Compare(x?.ToString(), y?.ToString()));
      return list;
    }

    protected override IFactType InnerGet(FactTypeID id)
    {
      IFactType ret = null;
      try
      {
        // Any exception from the lookup is swallowed and reported as not found.
        var dbFactType = DbManager.Get((int)id);
        if (dbFactType != null)
        {
          ret = Inflate((FactTypeID)dbFactType.ID, dbFactType);
        }
      }
      catch
      {
        ret = null;
      }

      return ret;
    }

    internal static void InitializeDbFactTypeWithFactTypeData(IDbFactType dest, FactTypeData src)
    {
      dest.FactClass = (int)src.Info;
      // Name is never stored as null, and the reverse helper turns empty strings back into null,
      // so a null label round-trips.
      dest.Name = src.Label ?? string.Empty;
      dest.ShortName = src.ShortLabel;
      dest.Abbreviation = src.AbbreviatedLabel;
      dest.Tag = src.Name;
      dest.SentenceFormat = src.DefaultSentence;
      dest.Save();
    }

    internal static void InitializeFactTypeDataWithDbFactType(FactTypeData dest, IDbFactType src)
    {
      dest.ID = (FactTypeID)src.ID;
      dest.Info = (FactTypeInfo)src.FactClass;
      dest.Label = string.IsNullOrEmpty(src.Name) ? null : src.Name;
      dest.ShortLabel = string.IsNullOrEmpty(src.ShortName) ? null : src.ShortName;
      dest.AbbreviatedLabel = string.IsNullOrEmpty(src.Abbreviation) ? null : src.Abbreviation;
      dest.Name = src.Tag;
    }

    internal bool IsEmpty(FactTypeData data)
    {
      if (data == null)
      {
        return true;
      }

      return string.IsNullOrEmpty(data.Name) && string.IsNullOrEmpty(data.Label);
    }

    public override int Count => DbManager.ObjectsCount;

    /// <summary>
    /// Ordered by Label, then for equal labels types without the Advanced flag come first, since
    /// masking gives zero for them.
    /// </summary>
    public override IList<IFactType> FindAll(FactTypeInfo info) => DbManager
      .FindAllWithFactTypeInfo(info)
      .Select(dbFactType => Inflate((FactTypeID)dbFactType.ID, dbFactType))
      .Where(c => c != null)
      .OrderBy(c => c.Label)
      .ThenBy(c => c.Info & FactTypeInfo.Advanced).ToList();
  }
}
