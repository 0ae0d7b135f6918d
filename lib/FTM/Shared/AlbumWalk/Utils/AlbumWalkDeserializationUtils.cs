using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace FTM.Shared.AlbumWalk.Utils
{
    public static class AlbumWalkDeserializationUtils
    {
        /// <summary>
        /// Sets the writable public properties of target from values (keys matched to property names
        /// ignoring case, e.g. "title" → Title), converting the text to each property's type; unknown
        /// keys and texts that do not convert are skipped. Returns target.
        /// </summary>
        public static T InitializeJsPropFromValues<T>(T target, IDictionary<string, string> values) where T : class
        {
            if (target == null || values == null)
                return target;
            foreach (var pair in values)
            {
                if (string.IsNullOrEmpty(pair.Key))
                    continue;
                var prop = target.GetType().GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (prop == null || !prop.CanWrite || prop.GetIndexParameters().Length > 0)
                    continue;
                try
                {
                    var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                    object value = pair.Value == null ? null
                        : type == typeof(string) ? pair.Value
                        : TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, pair.Value);
                    if (value == null && type.IsValueType && prop.PropertyType == type)
                        continue;
                    prop.SetValue(target, value);
                }
                catch (Exception)
                {
                }
            }
            return target;
        }
    }
}
