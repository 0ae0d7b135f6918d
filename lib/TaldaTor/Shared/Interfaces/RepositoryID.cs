/*
 * Wraps a repository's int record number: an int assigns to it directly, while reading the number
 * back takes an explicit cast. With a single int field, the default value and None are the same.
 * Equal ids share one hash, the number itself, so they work as dictionary keys.
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a repository by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct RepositoryID : IEquatable<RepositoryID>, IComparable<RepositoryID>, IComparable
    {
        private readonly int _value;
        private RepositoryID(int value) { _value = value; }

        public static RepositoryID None => default(RepositoryID);
        public static RepositoryID Any => new RepositoryID(-1);

        public bool IsValid => _value > 0;

        public static explicit operator int(RepositoryID id) => id._value;
        public static implicit operator RepositoryID(int value) => new RepositoryID(value);

        public static bool operator ==(RepositoryID a, RepositoryID b) => a.Equals(b);
        public static bool operator !=(RepositoryID a, RepositoryID b) => !a.Equals(b);
        public bool Equals(RepositoryID other) => _value == other._value;
        public override bool Equals(object obj) => obj is RepositoryID other && Equals(other);
        public override int GetHashCode() => _value;
        /// <summary>
        /// Ordering is numeric: sorting the ids 3, -1 and 0 gives Any, None, 3.
        /// </summary>
        public int CompareTo(RepositoryID other) => _value.CompareTo(other._value);
        int IComparable.CompareTo(object obj) => obj is RepositoryID other ? CompareTo(other) : 1;
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
