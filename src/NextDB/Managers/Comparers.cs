using System;
using System.Collections.Generic;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>Orders persons by their name written in a format ("R": "Family, Given"); persons without a name, then null, last.</summary>
    public class PersonComparer : IComparer<IPerson>
    {
        private readonly string _format;

        public PersonComparer(string format)
        {
            _format = format;
        }

        public int Compare(IPerson x, IPerson y)
        {
            if (x == null || y == null) return x == null ? (y == null ? 0 : 1) : -1;
            string a = NameOf(x), b = NameOf(y);
            bool ae = string.IsNullOrEmpty(a), be = string.IsNullOrEmpty(b);
            if (ae || be) return ae == be ? 0 : ae ? 1 : -1;
            return string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
        }

        private string NameOf(IPerson person) =>
            person is IFormattable formattable ? formattable.ToString(_format, null) : PersonNameFormatInfo.FormatName(_format, person.Name ?? new PersonName(string.Empty));
    }

    /// <summary>Orders person ids by the persons they stand for.</summary>
    public class PersonIDComparer : IComparer<PersonID>
    {
        private readonly Func<PersonID, IPerson> _get;
        private readonly IComparer<IPerson> _comparer;

        public PersonIDComparer(Func<PersonID, IPerson> get, IComparer<IPerson> comparer)
        {
            _get = get ?? throw new ArgumentNullException(nameof(get));
            _comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
        }

        public int Compare(PersonID x, PersonID y)
        {
            int result = _comparer.Compare(_get(x), _get(y));
            return result != 0 ? result : x.CompareTo(y);
        }
    }

    /// <summary>
    /// Orders by a first comparer, ties by a second one, and remembers each pair's result, so a
    /// sort that compares the same two items again does not ask the comparers again.
    /// </summary>
    public class CachableComparer<T> : IComparer<T>
    {
        private readonly IComparer<T> _first;
        private readonly IComparer<T> _second;
        private readonly Dictionary<Tuple<T, T>, int> _results = new Dictionary<Tuple<T, T>, int>();

        public CachableComparer(IComparer<T> first, IComparer<T> second)
        {
            _first = first ?? throw new ArgumentNullException(nameof(first));
            _second = second;
        }

        public int Compare(T x, T y)
        {
            if (x == null || y == null) return Compute(x, y);
            var key = Tuple.Create(x, y);
            if (_results.TryGetValue(key, out int result)) return result;
            result = Compute(x, y);
            _results[key] = result;
            _results[Tuple.Create(y, x)] = -result;
            return result;
        }

        private int Compute(T x, T y)
        {
            int result = _first.Compare(x, y);
            return result != 0 || _second == null ? result : _second.Compare(x, y);
        }
    }

    /// <summary>Orders relationships by the date of their preferred fact of a type (marriage); relationships without that date, then null, last.</summary>
    public class RelationshipDateComparer : IComparer<IRelationship>
    {
        private static readonly DateComparer Dates = new DateComparer();
        private readonly FactTypeID _factType;

        public RelationshipDateComparer(FactTypeID factType)
        {
            _factType = factType;
        }

        public int Compare(IRelationship x, IRelationship y)
        {
            if (x == null || y == null) return x == null ? (y == null ? 0 : 1) : -1;
            IDate a = DateOf(x), b = DateOf(y);
            if (a == null || b == null) return a == null ? (b == null ? 0 : 1) : -1;
            return Dates.Compare(a, b);
        }

        private IDate DateOf(IRelationship relationship) => (relationship as IFactContainer)?.Facts.GetPreferred(_factType)?.Date;
    }

    /// <summary>Orders facts by fact type, a preferred fact first within its type, then by date and id.</summary>
    public class FactTypeComparer : IComparer<IFact>
    {
        private static readonly DateComparer Dates = new DateComparer();

        public int Compare(IFact x, IFact y)
        {
            if (x == null || y == null) return x == null ? (y == null ? 0 : 1) : -1;
            int result = ((int)(x.Type?.ID ?? FactTypeID.None)).CompareTo((int)(y.Type?.ID ?? FactTypeID.None));
            if (result != 0) return result;
            result = y.IsPreferred.CompareTo(x.IsPreferred);
            if (result != 0) return result;
            IDate a = x.Date, b = y.Date;
            if (a != null || b != null)
            {
                if (a == null || b == null) return a == null ? 1 : -1;
                result = Dates.Compare(a, b);
                if (result != 0) return result;
            }
            return ((int)x.ID).CompareTo((int)y.ID);
        }
    }

    /// <summary>Orders explicit positions (IOrdered.Order); 0, no position, sorts last.</summary>
    public class OrderComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            if (x == y) return 0;
            if (x == 0) return 1;
            if (y == 0) return -1;
            return x.CompareTo(y);
        }
    }
}
