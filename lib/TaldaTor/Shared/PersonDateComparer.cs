/*
 * Sorts persons by one fact's date: the constructor accepts only birth, death or marriage, DateOf
 * reads that fact from each person, and Compare places nulls before handing two dates to a shared
 * DateComparer.
 */
using System;
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Orders persons by the date of their birth, death or marriage fact (reverse: latest first).
    /// Persons without that date, then null persons, sort last.
    /// </summary>
    public class PersonDateComparer : IComparer<IPerson>
    {
        static readonly DateComparer Dates = new DateComparer();
        readonly FactTypeID _factType;
        readonly bool _reverse;

        public PersonDateComparer(FactTypeID factType) : this(factType, false)
        {
        }

        public PersonDateComparer(FactTypeID factType, bool reverse)
        {
            if (factType != FactTypeID.Birth && factType != FactTypeID.Death && factType != FactTypeID.Marriage)
                throw new ArgumentException("Only birth, death and marriage dates are read from a person.", nameof(factType));
            _factType = factType;
            _reverse = reverse;
        }

        public int Compare(IPerson x, IPerson y)
        {
            // Null persons go after all others, and this check runs before the reverse flag, so
            // reversing never brings them forward: Compare(null, p) is 1, Compare(p, null) is -1.
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : 1) : -1;
            IDate dx = DateOf(x), dy = DateOf(y);
            if (dx == null || dy == null)
                return dx == null ? (dy == null ? 0 : 1) : -1;
            int result = Dates.Compare(dx, dy);
            // Only a comparison of two real dates is negated, e.g. -1 (x first) becomes 1 (x
            // last).
            return _reverse ? -result : result;
        }

        IDate DateOf(IPerson person)
        {
            var fact = _factType == FactTypeID.Birth ? person.Birth : _factType == FactTypeID.Death ? person.Death : person.Marriage;
            return fact?.Date;
        }
    }
}
