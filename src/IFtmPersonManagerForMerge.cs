/*
 * Person lookups by fact, external record, note, web link and tag ids, plus living and
 * adult-living queries returning persons or int or long ids; one tuple method returns both the
 * adult-living-or-email and the living-adult id sequences in a single call.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmPersonManagerForMerge
    {
        IEnumerable<IPerson> GetPersonsByFactId(int factId);
        IPerson GetPersonByPersonExternalId(int personExternalRecordId);
        IEnumerable<IPerson> GetPersonByNoteId(int noteId);
        IEnumerable<IPerson> GetPersonsByWebLinkId(int webLinkId);
        IEnumerable<IPerson> GetPersonsByTagId(int tagId);
        IEnumerable<IPerson> GetLiving();
        IEnumerable<int> GetAdultLivingOrHasEmail();
        IEnumerable<long> GetIsLivingAdultPersonIds();
        (IEnumerable<int> adultLivingOrHasEmail, IEnumerable<int> isLivingAdultPersonId) GetAdultLivingOrHasEmailAndIsLiving();
        IEnumerable<PersonID> FilterChangedAdultLivingOrHasEmail(IEnumerable<int> personsToFilter);
    }
}
