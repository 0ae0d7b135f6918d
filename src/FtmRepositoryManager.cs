/*
 * Wraps database repository records in FtmRepository objects and listens for repository saves, so
 * the matching wrapper is told of each change and removed records leave the cache. Queries and
 * creation go through the database repository manager and pass each record through Inflate. Full
 * listings come back sorted by name. GetSortedByName hands the database sorted list to
 * FtmRepositorySortedList, with InflateImpl as the converter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Sort;
using FTM.Data.Sort;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data;

internal class FtmRepositoryManager : RepositoryManager, IFtmRepositoryManager
{
    private readonly IManagersProvider _managersProvider;

    private readonly IDbRepositoryManager _dbRepositoryManager;

    public IDbRepositoryManager DbManager => _dbRepositoryManager;

    public FtmRepositoryManager(IManagersProvider managersProvider)
        : base(CacheFactory.CreateDefaultCache<IRepository>())
    {
        _managersProvider = managersProvider;
        _dbRepositoryManager = managersProvider.NextDB.DbRepositoryManager;
        _dbRepositoryManager.RepositorySaved += DB_RepositorySaved;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _dbRepositoryManager.RepositorySaved -= DB_RepositorySaved;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// A save with no new values is handled as a removal: after the wrapper is notified, its cache
    /// entry is dropped and disposed when it is disposable.
    /// </summary>
    private void DB_RepositorySaved(object sender, DataEventArgs e)
    {
        if (Get(e.Data.ID) is FtmRepository item)
        {
            item.OnRecordSaved(e);
        }

        if (e.NewValues != null)
        {
            return;
        }

        string key = ((base.Cache != null) ? GetCacheKey(e.Data.ID) : null);
        if (key != null)
        {
            if (base.Cache.Remove(key) is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
    }

    protected override IRepository InnerInflate(RepositoryID id, object dbObj)
    {
        return new FtmRepository(_managersProvider, dbObj as IDbRepository);
    }

    /// <summary>
    /// Sorts by name, ignoring case. string.Compare puts null names, including those of null items,
    /// ahead of any other name, so "adams" and "Adams" compare equal and both follow an unnamed
    /// repository.
    /// </summary>
    protected override IList<IRepository> InnerGetAll()
    {
        List<IDbRepository> list = new List<IDbRepository>(_managersProvider.NextDB.DbRepositoryManager.GetAll());
        List<IRepository> list2 = list.ConvertAll((IDbRepository dbRepository) => Inflate(dbRepository.ID, dbRepository));
        list2.Sort((IRepository x, IRepository y) => string.Compare((x == null) ? null : x.Name, (y == null) ? null : y.Name, ignoreCase: true));
        return list2;
    }

    /// <summary>
    /// Empty repository data creates nothing and returns null. Otherwise the record is created
    /// under the given name, filled from the rest of the data, and wrapped.
    /// </summary>
    protected override IRepository InnerCreate(RepositoryData data)
    {
        if (DbRepositoryManager.RepositoryDataIsEmpty(data))
        {
            return null;
        }

        IDbRepository obj = _dbRepositoryManager.CreateRepository(data.Name);
        _dbRepositoryManager.InitializeDbRepositoryWithRepositoryData(obj, data);
        return Inflate(obj.ID, obj);
    }

    /// <summary>
    /// Copies the record into a RepositoryData before removing it, so the returned data still
    /// describes the deleted repository. When CheckReadOnly reports true, nothing is removed and
    /// null is returned.
    /// </summary>
    protected override RepositoryData InnerDelete(IRepository item)
    {
        if (_managersProvider.CheckReadOnly())
        {
            return null;
        }

        IDbRepository record = ((FtmRepository)item).Record;
        RepositoryData result = new RepositoryData();
        DbRepositoryManager.InitializeRepositoryDataWithDbRepository(result, record);
        _dbRepositoryManager.RemoveObject(record);
        return result;
    }

    protected override IRepository InnerGet(RepositoryID id)
    {
        IDbRepository iDbRepository = _dbRepositoryManager.Get(id);
        if (iDbRepository == null)
        {
            return null;
        }

        return Inflate(iDbRepository.ID, iDbRepository);
    }

    public override int Count => _dbRepositoryManager.RepositoryCount;

    private IRepository InflateImpl(IDbRepository dbRepository)
    {
        return Inflate(dbRepository.ID, dbRepository);
    }

    public Task<IFtmRepositorySortedList> GetSortedByName()
    {
        return _dbRepositoryManager.GetSortedByName(true).IgnoreExceptions().ContinueWith((Task<IDbUpdatableRepositorySortedList> t) => (IFtmRepositorySortedList)new FtmRepositorySortedList(t.Result, InflateImpl));
    }
}
