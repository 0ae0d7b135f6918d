/*
 * Thrown to abandon a description that an active behavior suppresses.
 */
namespace FTM.Data.CommandDescription
{
    using System;

    [Serializable]
    internal class CanceledByBehaviorException : ApplicationException
    {
        public CanceledByBehaviorException()
        {

        }
    }
}
