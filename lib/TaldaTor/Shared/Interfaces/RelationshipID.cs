/*
 * Wraps a relationship's int record number in a type of its own, apart from the other id structs.
 * Because the struct holds one int and its default is 0, an unset RelationshipID field equals
 * None. Equality, hash and ordering all use that int, and ToString gives invariant digits, so Any
 * (-1) prints as "-1".
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a relationship (family) by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct RelationshipID : IEquatable<RelationshipID>, IComparable<RelationshipID>, IComparable
    {
        private readonly int _value;
        private RelationshipID(int value) { _value = value; }

        public static RelationshipID None => default(RelationshipID);
        public static RelationshipID Any => new RelationshipID(-1);

        public bool IsValid => _value > 0;

        public static explicit operator int(RelationshipID id) => id._value;
        public static implicit operator RelationshipID(int value) => new RelationshipID(value);

        public static bool operator ==(RelationshipID a, RelationshipID b) => a.Equals(b);
        public static bool operator !=(RelationshipID a, RelationshipID b) => !a.Equals(b);
        public bool Equals(RelationshipID other) => _value == other._value;
        public override bool Equals(object obj) => obj is RelationshipID other && Equals(other);
        public override int GetHashCode() => _value;
        public int CompareTo(RelationshipID other) => _value.CompareTo(other._value);
        /// <summary>
        /// A boxed id of another type, or null, returns 1, which ranks this id after it.
        /// </summary>
        int IComparable.CompareTo(object obj) => obj is RelationshipID other ? CompareTo(other) : 1;
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
