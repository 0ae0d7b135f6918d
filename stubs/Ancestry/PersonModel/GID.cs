// Stand-in for the outside Ancestry.PersonModel library: a person's global id, compared by value.
using System;

namespace Ancestry.PersonModel
{
    public sealed class GID : IEquatable<GID>
    {
        public GID(string value) { Value = value ?? string.Empty; }

        public string Value { get; }

        public bool Equals(GID other) => other != null && string.Equals(Value, other.Value, StringComparison.Ordinal);
        public override bool Equals(object obj) => Equals(obj as GID);
        public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Value);
        public override string ToString() => Value;

        public static bool operator ==(GID a, GID b) => ReferenceEquals(a, b) || (a is object && a.Equals(b));
        public static bool operator !=(GID a, GID b) => !(a == b);
        public static implicit operator GID(string value) => value == null ? null : new GID(value);
    }
}
