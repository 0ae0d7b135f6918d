using System;
using System.Collections.Generic;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public class ChildDateComparer : IComparer<IChild>
    {
        private PersonDateComparer _comparer;

        public ChildDateComparer(FactTypeID factTypeID) : this(factTypeID, false) { }

        public ChildDateComparer(FactTypeID factTypeID, bool reverse)
        {
            _comparer = new PersonDateComparer(factTypeID, reverse);
        }

        /// <summary>
        /// Null persons sort last. Among equal dates the lower person ID comes first, so persons 7
        /// and 12 order as 7, 12. Only two null persons compare equal.
        /// </summary>
        public int Compare(IChild x, IChild y)
        {
            int result = 0;

            // If anything throws, the result is 0 and the two children compare as equal.
            try
            {
                IPerson xPerson = x == null ? null : x.Person;
                IPerson yPerson = y == null ? null : y.Person;
                result = _comparer.Compare(xPerson, yPerson);

                if (result == 0)
                {
                    // final tie breaker, always by person id ... simplifies rest of app
                    // so that it is impossible for two children to ever be considered 
                    // equal.
                    if (xPerson == null && yPerson == null)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = xPerson == null ? 1 : yPerson == null ? -1 : xPerson.ID.CompareTo(yPerson.ID);
                    }
                }
            }
            catch (Exception)
            {
                // guard the manager from errors in user algorithms
            }

            return result;
        }
    }
}
