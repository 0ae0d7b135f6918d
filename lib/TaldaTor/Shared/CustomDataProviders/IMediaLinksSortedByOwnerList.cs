using System;
using System.Threading.Tasks;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared.CustomDataProviders
{
    /// <summary>The references of a media item (the links to its owners), sorted by the owners' titles.</summary>
    public interface IMediaLinksSortedByOwnerList : IRefCountDisposable
    {
        int Count { get; }

        /// <summary>The reference at the position, or null.</summary>
        MediaLinkData? GetDataByIndex(int index);

        Task Update();

        int FindFirstFactIndex(int factId);

        int FindFirstCitationIndex(int citationId);

        int FindFirstPersonIndex(int personId);

        /// <summary>The position of the reference of that owner (IPerson, IRelationship, ICitation, IMasterSource) and fact, or -1.</summary>
        int FindIndex(int ownerId, Type ownerType, int factId);
    }

    /// <summary>One reference of a media item.</summary>
    public readonly struct MediaLinkData
    {
        public MediaLinkData(int mediaLinkId, int mediaFileId, Type ownerType, int ownerId, int factId, string title, Sex sex)
        {
            MediaLinkId = mediaLinkId;
            MediaFileId = mediaFileId;
            OwnerType = ownerType;
            OwnerId = ownerId;
            FactId = factId;
            Title = title;
            Sex = sex;
        }

        public int MediaLinkId { get; }

        public int MediaFileId { get; }

        /// <summary>The interface type of the owner; null when unknown.</summary>
        public Type OwnerType { get; }

        public int OwnerId { get; }

        /// <summary>The fact of the owner the media is attached to; 0 for the owner itself.</summary>
        public int FactId { get; }

        public string Title { get; }

        /// <summary>The sex of a person owner.</summary>
        public Sex Sex { get; }
    }
}
