/*
 * Thrown while building descriptions; the public builder methods catch it and return null.
 */
using System;

namespace FTM.Data.CommandDescription
{
    class CanceledByBehaviorException : ApplicationException
    {
        public CanceledByBehaviorException()
        {
        }
    }
}
