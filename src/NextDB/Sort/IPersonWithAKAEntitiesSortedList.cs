namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// A live sorted list of persons with a row for each also-known-as name as well. The object id
    /// of such a row is the person's id negated (the id of the person's AKA view).
    /// </summary>
    public interface IPersonWithAKAEntitiesSortedList : IDbUpdatablePersonSortedList
    {
        bool IsAKARecord(int index);

        /// <summary>Takes a change of the also-known-as fact with that id into account.</summary>
        void UpdateAKARecord(int akaRecordID);

        /// <summary>The index of the person's own row; with considerAka, when that row is not listed, of the person's first AKA row; else -1.</summary>
        int GetIndexByPersonId(int objectId, bool considerAka);
    }
}
