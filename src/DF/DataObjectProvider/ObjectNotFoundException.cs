using System;

namespace FTM.Data.DF.DataObjectProvider
{
    /// <summary>Thrown when a lookup finds no stored object.</summary>
    [Serializable]
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException() : base("The object was not found.") { }
        public ObjectNotFoundException(string message) : base(message) { }
        public ObjectNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
}
