using System;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.DB
{
    /// <summary>
    /// The class of a fact type as stored (IDbFactType.FactClass): the FactTypeInfo bits, plus
    /// bits of its own such as AsName. An int converts to it; it converts explicitly to int and to
    /// FactTypeInfo; masking it with FactTypeInfo bits gives FactTypeInfo.
    /// </summary>
    public readonly struct FactTypeClass : IEquatable<FactTypeClass>
    {
        private readonly int _value;

        private FactTypeClass(int value)
        {
            _value = value;
        }

        /// <summary>The fact's text is a person name ("Given /Family/ Suffix"): the name and also-known-as types.</summary>
        public static FactTypeClass AsName => new FactTypeClass(0x1000);

        public static implicit operator FactTypeClass(int value) => new FactTypeClass(value);

        public static explicit operator int(FactTypeClass value) => value._value;

        public static explicit operator FactTypeInfo(FactTypeClass value) => (FactTypeInfo)value._value;

        public static FactTypeClass operator &(FactTypeClass a, FactTypeClass b) => new FactTypeClass(a._value & b._value);

        public static FactTypeInfo operator &(FactTypeClass a, FactTypeInfo b) => (FactTypeInfo)(a._value & (int)b);

        public static bool operator ==(FactTypeClass a, FactTypeClass b) => a._value == b._value;

        public static bool operator !=(FactTypeClass a, FactTypeClass b) => a._value != b._value;

        public bool Equals(FactTypeClass other) => _value == other._value;

        public override bool Equals(object obj) => obj is FactTypeClass other && Equals(other);

        public override int GetHashCode() => _value;

        public override string ToString() => _value.ToString();
    }
}
