/*
 * Wraps a publication's int record number: an int such as 5 becomes an id without a cast, but
 * getting 5 back needs (int). Two ids are equal exactly when their numbers are, the hash is the
 * number, and CompareTo orders numerically, so a sorted list puts Any (-1) and None (0) ahead of
 * all valid ids.
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a publication by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct PublicationID : IEquatable<PublicationID>, IComparable<PublicationID>, IComparable
    {
        private readonly int _value;
        private PublicationID(int value) { _value = value; }

        public static PublicationID None => default(PublicationID);
        public static PublicationID Any => new PublicationID(-1);

        /// <summary>
        /// Zero and negative numbers are invalid, so both None and Any fail this check.
        /// </summary>
        public bool IsValid => _value > 0;

        public static explicit operator int(PublicationID id) => id._value;
        public static implicit operator PublicationID(int value) => new PublicationID(value);

        public static bool operator ==(PublicationID a, PublicationID b) => a.Equals(b);
        public static bool operator !=(PublicationID a, PublicationID b) => !a.Equals(b);
        public bool Equals(PublicationID other) => _value == other._value;
        public override bool Equals(object obj) => obj is PublicationID other && Equals(other);
        public override int GetHashCode() => _value;
        public int CompareTo(PublicationID other) => _value.CompareTo(other._value);
        int IComparable.CompareTo(object obj) => obj is PublicationID other ? CompareTo(other) : 1;
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
