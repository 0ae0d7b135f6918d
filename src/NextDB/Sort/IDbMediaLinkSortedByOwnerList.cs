using System;
using System.Threading.Tasks;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// The links of one media file with their owners, sorted by the owners' titles. A link to a
    /// fact is listed under the fact's owner, with the fact's id.
    /// </summary>
    public interface IDbMediaLinkSortedByOwnerList : IDisposable
    {
        int Count { get; }

        /// <summary>The row at the position, or null when there is none.</summary>
        DbMediaLinkOwnerData? GetDataByIndex(int index);

        /// <summary>Reads the links again.</summary>
        Task Update();

        /// <summary>The position of the first row of that fact, or -1.</summary>
        int FindFirstFactIndex(int factId);

        /// <summary>The position of the first row owned by that citation, or -1.</summary>
        int FindFirstCitationIndex(int citationId);

        /// <summary>The position of the first row owned by that person, or -1.</summary>
        int FindFirstPersonIndex(int personId);

        /// <summary>The position of the row of that owner and fact (0: none), or -1.</summary>
        int FindIndex(int ownerId, int ownerTableId, int factId);
    }

    /// <summary>One link of a media file, with its owner.</summary>
    public readonly struct DbMediaLinkOwnerData
    {
        public DbMediaLinkOwnerData(int mediaLinkId, int mediaFileId, int ownerId, int ownerTableId, int factId, string title, string personSex)
        {
            MediaLinkId = mediaLinkId;
            MediaFileId = mediaFileId;
            OwnerId = ownerId;
            OwnerTableId = ownerTableId;
            FactId = factId;
            Title = title;
            PersonSex = personSex;
        }

        public int MediaLinkId { get; }

        public int MediaFileId { get; }

        /// <summary>The owner (for a fact link, the fact's owner).</summary>
        public int OwnerId { get; }

        /// <summary>The LinkTableID of the owner's table.</summary>
        public int OwnerTableId { get; }

        /// <summary>The fact the media is attached to, 0 when it is attached to the owner itself.</summary>
        public int FactId { get; }

        public string Title { get; }

        /// <summary>The stored sex of a person owner; null for other owners.</summary>
        public string PersonSex { get; }
    }
}
