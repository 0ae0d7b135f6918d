using System;

namespace TaldaTor.Shared
{
    /// <summary>Thrown when a name text cannot be read as a person's name.</summary>
    public class NameParseException : FormatException
    {
        public NameParseException(string message) : base(message)
        {
        }
    }
}
