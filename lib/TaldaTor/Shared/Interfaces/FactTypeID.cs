/*
 * Has the same shape as FactID, but for fact types, plus named ids for the built-in types. Each
 * named id is built from the matching CoreFactTypeId number, so the two stay in step.
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a fact type by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct FactTypeID : IEquatable<FactTypeID>, IComparable<FactTypeID>, IComparable
    {
        private readonly int _value;
        private FactTypeID(int value) { _value = value; }

        public static FactTypeID None => default(FactTypeID);
        public static FactTypeID Any => new FactTypeID(-1);

        // Well-known (built-in) fact types.
        public static FactTypeID Name => new FactTypeID(CoreFactTypeId.Name);
        public static FactTypeID Birth => new FactTypeID(CoreFactTypeId.Birth);
        public static FactTypeID Death => new FactTypeID(CoreFactTypeId.Death);
        public static FactTypeID Marriage => new FactTypeID(CoreFactTypeId.Marriage);
        public static FactTypeID Email => new FactTypeID(CoreFactTypeId.Email);
        public static FactTypeID Phone => new FactTypeID(CoreFactTypeId.Phone);
        public static FactTypeID FamilySearchID => new FactTypeID(CoreFactTypeId.FamilySearchID);
        public static FactTypeID AlsoKnownAs => new FactTypeID(CoreFactTypeId.AlsoKnownAs);
        public static FactTypeID Nickname => new FactTypeID(CoreFactTypeId.Nickname);
        public static FactTypeID Sex => new FactTypeID(CoreFactTypeId.Sex);

        /// <summary>
        /// None (0) and Any (-1) are not valid. Every built-in id is valid, since all their numbers
        /// are positive.
        /// </summary>
        public bool IsValid => _value > 0;

        public static explicit operator int(FactTypeID id) => id._value;
        /// <summary>
        /// Any int converts, so FactTypeID t = CoreFactTypeId.Birth; equals FactTypeID.Birth. Both
        /// hold 2, and Equals compares only the stored int.
        /// </summary>
        public static implicit operator FactTypeID(int value) => new FactTypeID(value);

        public static bool operator ==(FactTypeID a, FactTypeID b) => a.Equals(b);
        public static bool operator !=(FactTypeID a, FactTypeID b) => !a.Equals(b);
        public bool Equals(FactTypeID other) => _value == other._value;
        public override bool Equals(object obj) => obj is FactTypeID other && Equals(other);
        /// <summary>
        /// The stored int is the hash, so equal ids hash alike; for example, FactTypeID.Sex hashes
        /// to 48.
        /// </summary>
        public override int GetHashCode() => _value;
        public int CompareTo(FactTypeID other) => _value.CompareTo(other._value);
        /// <summary>
        /// An argument that is not a FactTypeID, null included, makes this id compare as greater.
        /// </summary>
        int IComparable.CompareTo(object obj) => obj is FactTypeID other ? CompareTo(other) : 1;
        /// <summary>
        /// Prints the bare number in the invariant culture; for example, FactTypeID.Email gives
        /// "40", not the type's name.
        /// </summary>
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
