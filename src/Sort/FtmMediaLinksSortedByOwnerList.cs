/*
 * Adapts a database media-link list sorted by owner to the shared IMediaLinksSortedByOwnerList
 * contract. GetDataByIndex turns each database row into a MediaLinkData, mapping the row's owner
 * table id to an interface type (IPerson, IRelationship, ICitation or IMasterSource). FindIndex
 * maps such a type back to its table id before querying. Count, Update, the find-first lookups and
 * disposal pass straight through to the wrapped list. The second class satisfies the same contract
 * with no rows: Count is 0, every lookup returns -1 and GetDataByIndex returns null.
 */
namespace FTM.Data.Sort;

using FTM.Data.NextDB.Objects;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared.CustomDataProviders;
using TaldaTor.Shared.Interfaces;
using Shared = TaldaTor.Shared;

using System;
using System.Threading.Tasks;

public class FtmMediaLinksSortedByOwnerList : Shared.RefCountDisposable, Shared.CustomDataProviders.IMediaLinksSortedByOwnerList
{
    /// <summary>
    /// Owned by this wrapper: Dispose disposes it and then drops the reference.
    /// </summary>
    private IDbMediaLinkSortedByOwnerList _dbSortedList;
    public FtmMediaLinksSortedByOwnerList(IDbMediaLinkSortedByOwnerList dbSortedList)
    {
        _dbSortedList = dbSortedList;
    }

    public int Count => _dbSortedList.Count;

    public Shared.CustomDataProviders.MediaLinkData? GetDataByIndex(int index)
    {
        Shared.CustomDataProviders.MediaLinkData? result = null;

        var data = _dbSortedList.GetDataByIndex(index);
        if (data.HasValue)
        {
            // Stays null when OwnerTableId matches none of the four tables, and the MediaLinkData
            // is still built with a null owner type.
            Type ownerType = null;
            if (data.Value.OwnerTableId == NextDbPersonMetaData.Table.LinkTableID)
            {
                ownerType = typeof(IPerson);
            }
            else if (data.Value.OwnerTableId == NextDbRelationshipMetaData.Table.LinkTableID)
            {
                ownerType = typeof(IRelationship);
            }
            else if (data.Value.OwnerTableId == NextDbSourceMetaData.Table.LinkTableID)
            {
                // Rows from the source table are reported as ICitation owners, and FindIndex maps
                // ICitation back to that same table id, so the two directions agree.
                ownerType = typeof(ICitation);
            }
            else if (data.Value.OwnerTableId == NextDbMasterSourceMetaData.Table.LinkTableID)
            {
                ownerType = typeof(IMasterSource);
            }

            // Only a null PersonSex falls back to Unknown; any other value goes through
            // Utils.TranslateSex.
            var ownerSex = data.Value.PersonSex != null ? Utils.TranslateSex(data.Value.PersonSex) : Sex.Unknown;
            result = new Shared.CustomDataProviders.MediaLinkData(data.Value.MediaLinkId, data.Value.MediaFileId, ownerType, data.Value.OwnerId, data.Value.FactId, data.Value.Title, ownerSex);
        }
        return result;
    }

    public Task Update()
    {
        return _dbSortedList.Update();
    }

    public int FindFirstFactIndex(int factId) => _dbSortedList.FindFirstFactIndex(factId);

    public int FindFirstCitationIndex(int citationId) => _dbSortedList.FindFirstCitationIndex(citationId);

    public int FindFirstPersonIndex(int personId) => _dbSortedList.FindFirstPersonIndex(personId);

    public int FindIndex(int ownerId, Type ownerType, int factId)
    {
        // An unrecognised owner type leaves the table id at 0, and that 0 is passed unchanged to
        // the database list's FindIndex.
        int ownerTableId = 0;
        if (ownerType == typeof(IPerson))
        {
            ownerTableId = NextDbPersonMetaData.Table.LinkTableID;
        }
        else if (ownerType == typeof(IRelationship))
        {
            ownerTableId = NextDbRelationshipMetaData.Table.LinkTableID;
        }
        else if (ownerType == typeof(ICitation))
        {
            ownerTableId = NextDbSourceMetaData.Table.LinkTableID;
        }
        else if (ownerType == typeof(IMasterSource))
        {
            ownerTableId = NextDbMasterSourceMetaData.Table.LinkTableID;
        }
        return _dbSortedList.FindIndex(ownerId, ownerTableId, factId);
    }

    /// <summary>
    /// Releases the wrapped list whatever the value of disposing, then clears the field.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        _dbSortedList.Dispose();
        _dbSortedList = null;
    }
}

/// <summary>
/// Used where there are no media links: lookups report "not found" as -1, Update completes at once
/// and disposal has nothing to release.
/// </summary>
public class FtmEmptyMediaLinksSortedByOwnerList : Shared.RefCountDisposable, Shared.CustomDataProviders.IMediaLinksSortedByOwnerList
{
    public int Count => 0;

    public int FindFirstCitationIndex(int citationId) => -1;

    public int FindFirstFactIndex(int factId) => -1;

    public int FindFirstPersonIndex(int personId) => -1;

    public int FindIndex(int ownerId, Type OwnerType, int factId) => -1;

    public Shared.CustomDataProviders.MediaLinkData? GetDataByIndex(int index) => null;

    public Task Update() => Task.CompletedTask;

    protected override void Dispose(bool disposing)
    {
    }
}
