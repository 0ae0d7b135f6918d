/*
 * Wraps a tag's int record number as a distinct type; an int converts to it implicitly, and back
 * only through (int). Equals, ==, GetHashCode and CompareTo all compare the same int, so they
 * agree: two TagIDs made from 9 are equal, hash alike and compare as 0.
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a tag by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct TagID : IEquatable<TagID>, IComparable<TagID>, IComparable
    {
        private readonly int _value;
        private TagID(int value) { _value = value; }

        public static TagID None => default(TagID);
        public static TagID Any => new TagID(-1);

        /// <summary>
        /// Requires a positive number, so None and Any are both invalid.
        /// </summary>
        public bool IsValid => _value > 0;

        public static explicit operator int(TagID id) => id._value;
        public static implicit operator TagID(int value) => new TagID(value);

        public static bool operator ==(TagID a, TagID b) => a.Equals(b);
        public static bool operator !=(TagID a, TagID b) => !a.Equals(b);
        public bool Equals(TagID other) => _value == other._value;
        public override bool Equals(object obj) => obj is TagID other && Equals(other);
        public override int GetHashCode() => _value;
        public int CompareTo(TagID other) => _value.CompareTo(other._value);
        int IComparable.CompareTo(object obj) => obj is TagID other ? CompareTo(other) : 1;
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
