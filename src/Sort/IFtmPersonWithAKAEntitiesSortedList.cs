/*
 * Extends the person sorted list with AKA records, which can be detected by index and refreshed by
 * ID.
 */
#region Using directives

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Sort
{
    public interface IFtmPersonWithAKAEntitiesSortedList : IFtmPersonSortedList
    {
        bool IsAKARecord(int index);

        void UpdateAKARecord(int akaRecordID);

        int GetIndexByPersonId(int objectId, bool considerAka = true);
    }
}
