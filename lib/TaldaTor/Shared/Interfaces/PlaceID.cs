/*
 * Wraps a place's int record number, and both conversions to and from int are implicit, so a
 * PlaceID goes anywhere an int is expected and back again. Equality and hashing use the number
 * alone, and ordering is numeric, so Any (-1) sorts before None (0), which sorts before every
 * valid id.
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a place by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct PlaceID : IEquatable<PlaceID>, IComparable<PlaceID>, IComparable
    {
        private readonly int _value;
        private PlaceID(int value) { _value = value; }

        public static PlaceID None => default(PlaceID);
        public static PlaceID Any => new PlaceID(-1);

        public bool IsValid => _value > 0;

        /// <summary>
        /// None converts to 0 and Any converts to -1, and both fall outside the range that IsValid
        /// accepts.
        /// </summary>
        public static implicit operator int(PlaceID id) => id._value;
        public static implicit operator PlaceID(int value) => new PlaceID(value);

        public static bool operator ==(PlaceID a, PlaceID b) => a.Equals(b);
        public static bool operator !=(PlaceID a, PlaceID b) => !a.Equals(b);
        public bool Equals(PlaceID other) => _value == other._value;
        public override bool Equals(object obj) => obj is PlaceID other && Equals(other);
        public override int GetHashCode() => _value;
        public int CompareTo(PlaceID other) => _value.CompareTo(other._value);
        int IComparable.CompareTo(object obj) => obj is PlaceID other ? CompareTo(other) : 1;
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
