using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a person: a record number, or a persistent Guid (PID). None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly;
    /// valid means a positive record number or a non-empty Guid.</summary>
    [Serializable]
    public readonly struct PersonID : IEquatable<PersonID>, IComparable<PersonID>, IComparable
    {
        private readonly int _value;
        private readonly Guid _guid;
        private PersonID(int value, Guid guid) { _value = value; _guid = guid; }

        public static PersonID None => default(PersonID);
        public static PersonID Any => new PersonID(-1, Guid.Empty);

        public bool IsValid => _value > 0 || _guid != Guid.Empty;

        public static explicit operator int(PersonID id) => id._value;
        public static implicit operator PersonID(int value) => new PersonID(value, Guid.Empty);
        public static explicit operator PersonID(Guid guid) => new PersonID(0, guid);
        public static explicit operator Guid(PersonID id) => id._guid;
        /// <summary>An id written as text (a number or a Guid); null or text that is neither gives None.</summary>
        public static explicit operator PersonID(string text) =>
            int.TryParse(text, out int value) ? value : Guid.TryParse(text, out Guid guid) ? (PersonID)guid : None;

        public static bool operator ==(PersonID a, PersonID b) => a.Equals(b);
        public static bool operator !=(PersonID a, PersonID b) => !a.Equals(b);
        public bool Equals(PersonID other) => _value == other._value && _guid == other._guid;
        public override bool Equals(object obj) => obj is PersonID other && Equals(other);
        public override int GetHashCode() => _guid == Guid.Empty ? _value : _guid.GetHashCode();
        public int CompareTo(PersonID other) => _value != other._value ? _value.CompareTo(other._value) : _guid.CompareTo(other._guid);
        int IComparable.CompareTo(object obj) => obj is PersonID other ? CompareTo(other) : 1;
        public override string ToString() => _guid != Guid.Empty ? _guid.ToString() : _value.ToString(CultureInfo.InvariantCulture);
    }
}
