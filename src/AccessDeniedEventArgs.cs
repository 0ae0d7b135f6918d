/*
 * Event data that carries the exception behind a denied access and exposes it read-only through
 * the Exception property.
 */
using System;

namespace FTM.Data
{
    public class AccessDeniedEventArgs : EventArgs
    {
        private Exception _exception;

        public AccessDeniedEventArgs(Exception ex)
        {
            _exception = ex;
        }

        public Exception Exception
        {
            get
            {
                return _exception;
            }
        }
    }
}
