/*
 * Merge-side person lookups by fact, external record, note, web link and tag ids, plus queries for
 * adults marked as living.
 */
namespace FTM.Data
{
    using System.Collections.Generic;
    using System.Data.Common;

    using TaldaTor.Shared.Interfaces;

    public interface IFtmPersonManagerForMerge
    {
        IEnumerable<IPerson> GetPersonsByFactId(int factId);

        IPerson GetPersonByPersonExternalId(int personExternalRecordId);

        IEnumerable<IPerson> GetPersonByNoteId(int noteId);
        IEnumerable<IPerson> GetPersonsByWebLinkId(int webLinkId);
        IEnumerable<IPerson> GetPersonsByTagId(int tagId);
        IEnumerable<IPerson> GetAdultLiving();
        /// <summary>
        /// The caller supplies the e-mail test as a string predicate, so what counts as having an
        /// e-mail is decided outside this interface.
        /// </summary>
        IEnumerable<IPerson> GetAdultLivingOrHasEmail(System.Predicate<string> emailChecker);
        /// <summary>
        /// Unlike the other members, this one narrows a given set of persons and returns PersonID
        /// values rather than IPerson objects.
        /// </summary>
        IEnumerable<PersonID> FilterChangedAdultLivingOrHasEmail(IEnumerable<IPerson> personsToFilter);
    }
}
