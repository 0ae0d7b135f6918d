using System;

namespace FTM.Data.DF.DataObjectProvider
{
    /// <summary>Thrown when a record's data can no longer be read (e.g. it was removed meanwhile).</summary>
    [Serializable]
    public class DataIsNotAvailableException : Exception
    {
    }
}
