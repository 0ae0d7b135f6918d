/*
 * Wraps a fact's int record number in its own type, so a fact id cannot be mixed up with other
 * ids. It compares, hashes and prints exactly as that int.
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a fact by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct FactID : IEquatable<FactID>, IComparable<FactID>, IComparable
    {
        private readonly int _value;
        /// <summary>
        /// The constructor is private, so ids come from the implicit int conversion, None or Any.
        /// Any int is accepted unchecked, including 0 and negatives.
        /// </summary>
        private FactID(int value) { _value = value; }

        public static FactID None => default(FactID);
        public static FactID Any => new FactID(-1);

        public bool IsValid => _value > 0;

        public static explicit operator int(FactID id) => id._value;
        public static implicit operator FactID(int value) => new FactID(value);

        public static bool operator ==(FactID a, FactID b) => a.Equals(b);
        public static bool operator !=(FactID a, FactID b) => !a.Equals(b);
        public bool Equals(FactID other) => _value == other._value;
        public override bool Equals(object obj) => obj is FactID other && Equals(other);
        public override int GetHashCode() => _value;
        public int CompareTo(FactID other) => _value.CompareTo(other._value);
        /// <summary>
        /// Any object that is not a FactID, null included, makes this id compare as greater
        /// (CompareTo returns 1).
        /// </summary>
        int IComparable.CompareTo(object obj) => obj is FactID other ? CompareTo(other) : 1;
        /// <summary>
        /// Uses the invariant culture, so Any prints as "-1" whatever the current culture's
        /// negative sign is.
        /// </summary>
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
