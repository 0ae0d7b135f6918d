/*
 * Adapts a database list of media links sorted by owner to IMediaLinksSortedByOwnerList. It
 * translates between database owner table IDs and the owner types IPerson, IRelationship,
 * ICitation and IMasterSource. Counts, searches and updates go straight to the database list,
 * which is disposed together with the wrapper. A second class provides a list with no items, whose
 * searches return -1 and whose reads return null.
 */
using System;
using System.Threading.Tasks;
using FTM.Data.NextDB.Objects;
using FTM.Data.NextDB.Sort;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.CustomDataProviders;
using TaldaTor.Shared.Interfaces;
using MediaLinkData = TaldaTor.Shared.CustomDataProviders.MediaLinkData;

namespace FTM.Data.Sort
{
  public class FtmMediaLinksSortedByOwnerList : RefCountDisposable, IMediaLinksSortedByOwnerList
  {
    private IDbMediaLinkSortedByOwnerList _dbSortedList;

    public FtmMediaLinksSortedByOwnerList(IDbMediaLinkSortedByOwnerList dbSortedList)
    {
      _dbSortedList = dbSortedList;
    }

    public int Count => _dbSortedList.Count;

    /// <summary>
    /// Returns null when the database list has no entry at the index. An owner table matching none
    /// of the four known tables leaves the owner type null. A missing person sex becomes
    /// Sex.Unknown; otherwise the stored value is translated through Utils.TranslateSex.
    /// </summary>
    public MediaLinkData? GetDataByIndex(int index)
    {
      MediaLinkData? result = null;
      var dbData = _dbSortedList.GetDataByIndex(index);
      if (dbData != null)
      {
        Type ownerType = null;
        // Table IDs map to types in the same order FindIndex maps them back, so GetDataByIndex and
        // FindIndex stay inverse for these four owners.
        if (dbData.Value.OwnerTableId == NextDbPersonMetaData.Table.LinkTableID)
        {
          ownerType = typeof(IPerson);
        }
        else if (dbData.Value.OwnerTableId == NextDbRelationshipMetaData.Table.LinkTableID)
        {
          ownerType = typeof(IRelationship);
        }
        else if (dbData.Value.OwnerTableId == NextDbSourceMetaData.Table.LinkTableID)
        {
          ownerType = typeof(ICitation);
        }
        else if (dbData.Value.OwnerTableId == NextDbMasterSourceMetaData.Table.LinkTableID)
        {
          ownerType = typeof(IMasterSource);
        }

        Sex ownerSex = dbData.Value.PersonSex != null ? Utils.TranslateSex(dbData.Value.PersonSex) : Sex.Unknown;

        result = new MediaLinkData(
          dbData.Value.MediaLinkId,
          dbData.Value.MediaFileId,        
          ownerType,
          dbData.Value.OwnerId, 
          dbData.Value.FactId, 
          dbData.Value.Title, 
          ownerSex);
      }
      return result;
    }

    public Task Update()
    {
      return _dbSortedList.Update();
    }

    public int FindFirstFactIndex(int factId)
    {
      return _dbSortedList.FindFirstFactIndex(factId);
    }

    public int FindFirstCitationIndex(int citationId)
    {
      return _dbSortedList.FindFirstCitationIndex(citationId);
    }

    public int FindFirstPersonIndex(int personId)
    {
      return _dbSortedList.FindFirstPersonIndex(personId);
    }

    /// <summary>
    /// Reverses the owner-type mapping before searching. A type outside the four known ones keeps
    /// table ID 0, and the database list decides what that finds.
    /// </summary>
    public int FindIndex(int ownerId, Type ownerType, int factId)
    {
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
    /// Disposes the database list and drops the reference, so any later call on this wrapper finds
    /// no list.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      _dbSortedList.Dispose();
      _dbSortedList = null;
    }
  }

  /// <summary>
  /// List with no items: every search gives -1, every read gives null, and Update completes at
  /// once.
  /// </summary>
  public class FtmEmptyMediaLinksSortedByOwnerList : RefCountDisposable, IMediaLinksSortedByOwnerList
  {
    public int Count => 0;

    public int FindFirstCitationIndex(int citationId)
    {
      return -1;
    }

    public int FindFirstFactIndex(int factId)
    {
      return -1;
    }

    public int FindFirstPersonIndex(int personId)
    {
      return -1;
    }

    public int FindIndex(int ownerId, Type OwnerType, int factId)
    {
      return -1;
    }

    public MediaLinkData? GetDataByIndex(int index)
    {
      return null;
    }

    public Task Update()
    {
      return Task.CompletedTask;
    }

    /// <summary>
    /// Holds no resources, so disposing releases nothing.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
    }
  }
}
