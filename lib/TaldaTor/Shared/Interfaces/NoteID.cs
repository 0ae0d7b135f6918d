/*
 * Wraps a note's int record number so that it turns back into an int only through an explicit
 * cast. Equality, hashing, ordering and text all rest on that one int: the hash is the number
 * itself, and ToString writes it in the invariant culture, so 1234 always prints as "1234".
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a note by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct NoteID : IEquatable<NoteID>, IComparable<NoteID>, IComparable
    {
        private readonly int _value;
        private NoteID(int value) { _value = value; }

        public static NoteID None => default(NoteID);
        public static NoteID Any => new NoteID(-1);

        public bool IsValid => _value > 0;

        public static explicit operator int(NoteID id) => id._value;
        public static implicit operator NoteID(int value) => new NoteID(value);

        public static bool operator ==(NoteID a, NoteID b) => a.Equals(b);
        public static bool operator !=(NoteID a, NoteID b) => !a.Equals(b);
        public bool Equals(NoteID other) => _value == other._value;
        public override bool Equals(object obj) => obj is NoteID other && Equals(other);
        public override int GetHashCode() => _value;
        public int CompareTo(NoteID other) => _value.CompareTo(other._value);
        /// <summary>
        /// Null or a value of any other type counts as smaller, so this id sorts after it.
        /// </summary>
        int IComparable.CompareTo(object obj) => obj is NoteID other ? CompareTo(other) : 1;
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
