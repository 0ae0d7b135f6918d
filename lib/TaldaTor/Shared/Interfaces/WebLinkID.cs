/*
 * Wraps a web link's int record number; default(WebLinkID) holds 0 and so equals None, which makes
 * an unset field read as no link. Equality and hashing rest on that single int, and CompareTo
 * orders numerically, so Any (-1) comes before None (0), which comes before every valid id.
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a web link by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct WebLinkID : IEquatable<WebLinkID>, IComparable<WebLinkID>, IComparable
    {
        private readonly int _value;
        private WebLinkID(int value) { _value = value; }

        public static WebLinkID None => default(WebLinkID);
        public static WebLinkID Any => new WebLinkID(-1);

        /// <summary>
        /// Any is -1 and None is 0, so neither passes; the first valid id is 1.
        /// </summary>
        public bool IsValid => _value > 0;

        public static explicit operator int(WebLinkID id) => id._value;
        public static implicit operator WebLinkID(int value) => new WebLinkID(value);

        public static bool operator ==(WebLinkID a, WebLinkID b) => a.Equals(b);
        public static bool operator !=(WebLinkID a, WebLinkID b) => !a.Equals(b);
        public bool Equals(WebLinkID other) => _value == other._value;
        public override bool Equals(object obj) => obj is WebLinkID other && Equals(other);
        public override int GetHashCode() => _value;
        public int CompareTo(WebLinkID other) => _value.CompareTo(other._value);
        int IComparable.CompareTo(object obj) => obj is WebLinkID other ? CompareTo(other) : 1;
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
