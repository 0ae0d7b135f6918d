using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a master source or a citation: a record number, or a persistent Guid (PID). None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly;
    /// valid means a positive record number or a non-empty Guid.</summary>
    [Serializable]
    public readonly struct SourceID : IEquatable<SourceID>, IComparable<SourceID>, IComparable
    {
        private readonly int _value;
        private readonly Guid _guid;
        private SourceID(int value, Guid guid) { _value = value; _guid = guid; }

        public static SourceID None => default(SourceID);
        public static SourceID Any => new SourceID(-1, Guid.Empty);

        public bool IsValid => _value > 0 || _guid != Guid.Empty;

        public static explicit operator int(SourceID id) => id._value;
        public static implicit operator SourceID(int value) => new SourceID(value, Guid.Empty);
        public static explicit operator SourceID(Guid guid) => new SourceID(0, guid);

        public static bool operator ==(SourceID a, SourceID b) => a.Equals(b);
        public static bool operator !=(SourceID a, SourceID b) => !a.Equals(b);
        public bool Equals(SourceID other) => _value == other._value && _guid == other._guid;
        public override bool Equals(object obj) => obj is SourceID other && Equals(other);
        public override int GetHashCode() => _guid == Guid.Empty ? _value : _guid.GetHashCode();
        public int CompareTo(SourceID other) => _value != other._value ? _value.CompareTo(other._value) : _guid.CompareTo(other._guid);
        int IComparable.CompareTo(object obj) => obj is SourceID other ? CompareTo(other) : 1;
        public override string ToString() => _guid != Guid.Empty ? _guid.ToString() : _value.ToString(CultureInfo.InvariantCulture);
    }
}
