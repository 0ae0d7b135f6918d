using System.Collections.Generic;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Commands
{
    /// <summary>
    /// Describes added, edited and deleted records of one table for the history. The values come
    /// twice: as the row's array in column order and as column name to value. A builder answers
    /// null for records it does not describe.
    /// </summary>
    public interface IFtmHistoryCommandDescBuilder
    {
        IFtmHistoryCommandDesc GetDescriptionForAdd(IDbDataObject obj, object[] newData, IDictionary<string, object> newDataDictionary);

        IFtmHistoryCommandDesc GetDescriptionForDelete(IDbDataObject obj, object[] oldData, IDictionary<string, object> oldDataDictionary);

        IFtmHistoryCommandDesc GetDescriptionForEdit(IDbDataObject obj, object[] oldData, object[] newData,
            IDictionary<string, object> oldDataDictionary, IDictionary<string, object> newDataDictionary);
    }
}
