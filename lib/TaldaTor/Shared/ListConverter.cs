/*
 * Lets a list-typed value round-trip through a comma-separated string: a List<TagID> holding 3 and
 * 7 becomes "3,7" and reads back as the same list. The two static reflection lookups run once for
 * each closed generic type, and they decide, for every item, whether the int path or T's
 * TypeConverter is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Converts a list to and from a comma-separated string (invariant culture). Items are written
    /// as their int value when T converts to and from int (the id structs), otherwise with
    /// T's own TypeConverter. A null or empty string reads as null.
    /// </summary>
    public class ListConverter<T> : TypeConverter
    {
        /// <summary>
        /// Only an op_Explicit or op_Implicit declared on T, with exactly this one parameter type
        /// and this return type, matches. For TagID both lookups succeed; for a type without such
        /// operators both are null.
        /// </summary>
        static readonly MethodInfo ToInt = FindConversion(typeof(T), typeof(int));
        static readonly MethodInfo FromInt = FindConversion(typeof(int), typeof(T));

        static MethodInfo FindConversion(Type from, Type to) =>
            typeof(T).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => (m.Name == "op_Explicit" || m.Name == "op_Implicit") && m.ReturnType == to && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == from);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
                return null;
            if (!(value is string text))
                return base.ConvertFrom(context, culture, value);
            // A blank string also yields null rather than an empty list, so an empty list written
            // out as "" reads back as null.
            if (text.Trim().Length == 0)
                return null;
            var list = new List<T>();
            foreach (var part in text.Split(','))
            {
                var s = part.Trim();
                // Parts are trimmed, so "3, 7" reads like "3,7"; on the int path, an empty part as
                // in "3,,7" makes int.Parse throw a FormatException.
                list.Add(FromInt != null
                    ? (T)FromInt.Invoke(null, new object[] { int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture) })
                    : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(s));
            }
            return list;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);
            if (value == null)
                return null;
            // The cast throws InvalidCastException unless value is an IEnumerable<T>. Items are
            // joined without spaces.
            var items = ((IEnumerable<T>)value).Select(item => ToInt != null
                ? ((int)ToInt.Invoke(null, new object[] { item })).ToString(CultureInfo.InvariantCulture)
                : TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(item));
            return string.Join(",", items);
        }
    }
}
