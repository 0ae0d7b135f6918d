using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a media item: a record number, or a persistent Guid (PID). None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly;
    /// valid means a positive record number or a non-empty Guid.</summary>
    [Serializable]
    public readonly struct MediaID : IEquatable<MediaID>, IComparable<MediaID>, IComparable
    {
        private readonly int _value;
        private readonly Guid _guid;
        private MediaID(int value, Guid guid) { _value = value; _guid = guid; }

        public static MediaID None => default(MediaID);
        public static MediaID Any => new MediaID(-1, Guid.Empty);

        public bool IsValid => _value > 0 || _guid != Guid.Empty;

        public static implicit operator int(MediaID id) => id._value;
        public static implicit operator MediaID(int value) => new MediaID(value, Guid.Empty);
        public static explicit operator MediaID(Guid guid) => new MediaID(0, guid);

        public static bool operator ==(MediaID a, MediaID b) => a.Equals(b);
        public static bool operator !=(MediaID a, MediaID b) => !a.Equals(b);
        public bool Equals(MediaID other) => _value == other._value && _guid == other._guid;
        public override bool Equals(object obj) => obj is MediaID other && Equals(other);
        public override int GetHashCode() => _guid == Guid.Empty ? _value : _guid.GetHashCode();
        public int CompareTo(MediaID other) => _value != other._value ? _value.CompareTo(other._value) : _guid.CompareTo(other._guid);
        int IComparable.CompareTo(object obj) => obj is MediaID other ? CompareTo(other) : 1;
        public override string ToString() => _guid != Guid.Empty ? _guid.ToString() : _value.ToString(CultureInfo.InvariantCulture);
    }
}
