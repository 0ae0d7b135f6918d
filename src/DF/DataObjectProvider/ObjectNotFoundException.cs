using System;

namespace FTM.Data.DF.DataObjectProvider
{
    /// <summary>Thrown when a lookup finds no stored object.</summary>
    [Serializable]
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException(string message) : base(message) { }
    }
}
