using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using FTM.Shared;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The links that attach media files to their owners. "Deep" takes in the owner's facts, a
    /// person's families and their facts, the citations of those facts, and a source's citations;
    /// "distinct" keeps one link per media file; includePrivate false leaves private media out.
    /// </summary>
    public interface IDbMediaLinkManager
    {
        /// <summary>A link was added, changed or removed; column [1] is the owner id, [2] its LinkTableID, [3] the media id.</summary>
        event EventHandler<DataEventArgs> MediaLinkSaved;

        /// <summary>Attaches the media to the owner at that position (-1: last) and saves the link.</summary>
        IDbMediaLink AddMediaFile(IDbDataObject owner, IDbMediaFile media, int fileOrder);

        /// <summary>Deletes the links of the media to the owner.</summary>
        void RemoveMediaFile(IDbDataObject owner, IDbMediaFile media);

        /// <summary>The link of the media to the owner, or null.</summary>
        IDbMediaLink GetMediaLink(int mediaFileId, IDbDataObject owner);

        /// <summary>The people the media is attached to.</summary>
        IEnumerable<IDbPerson> GetAssociatedPeople(IDbMediaFile media);

        /// <summary>The people the media is attached to, or to whose facts (and, with families, to whose families or their facts) it is attached.</summary>
        IEnumerable<IDbPerson> GetAllAssociatedPeople(IDbMediaFile media, bool includeFamilies);

        /// <summary>The citations the media is attached to.</summary>
        IEnumerable<IDbSource> GetAssociatedSources(IDbMediaFile media);

        Task<IDbUpdatableMediaLinkSortedList> GetSortedAllMediaLinksForObject(MediaFileSortOrder sortOrder, IDbDataObject owner, CancellationToken ct, MediaFileFilter filter, bool includePrivate, bool deep, bool distinct);

        Task<IDbUpdatableMediaLinkSortedList> GetSortedForSpecificObjectBySortOrder(MediaFileSortOrder sortOrder, CancellationToken ct, IDbDataObject owner, MediaFileFilter filter, bool includePrivate, bool distinct);

        Task<long> GetCountOfAllMediaLinksForObject(IDbDataObject owner, MediaFileFilter filter, bool includePrivate, bool deep, bool distinct, CancellationToken ct);

        Task<long> GetCountForSpecificObject(IDbDataObject owner, MediaFileFilter filter, bool includePrivate, bool distinct, CancellationToken ct);

        /// <summary>The links of the media with their owners' titles (people in the name format), sorted by title.</summary>
        Task<IDbMediaLinkSortedByOwnerList> GetLinksForMediaSortedByOwnerStringRepresentation(int mediaFileId, string personNameFormat, CancellationToken ct);
    }
}
