using System;

namespace FTM.Data.DF.DataObjectProvider
{
    /// <summary>Thrown when a record's data can no longer be read (e.g. it was removed meanwhile).</summary>
    [Serializable]
    public class DataIsNotAvailableException : Exception
    {
        public DataIsNotAvailableException() : base("The data is not available.") { }
        public DataIsNotAvailableException(string message) : base(message) { }
        public DataIsNotAvailableException(string message, Exception inner) : base(message, inner) { }
    }
}
