using System;

namespace FTM.Data.DB
{
    /// <summary>
    /// A row was inserted (OldValues null), updated (both set) or deleted (NewValues null). The
    /// arrays hold the column values in the table's order.
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        public DataEventArgs(IDbDataObject data, object[] oldValues, object[] newValues)
        {
            Data = data;
            OldValues = oldValues;
            NewValues = newValues;
        }

        public IDbDataObject Data { get; }

        public object[] OldValues { get; }

        public object[] NewValues { get; }
    }
}
