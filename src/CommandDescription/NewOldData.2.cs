/*
 * Holds the column values of a record before and after an operation and answers questions about
 * each column. Builders use it to decide which nodes to emit. A null dictionary is replaced by an
 * empty one, so callers never need null checks. The changed, added and removed tests each treat a
 * missing key differently from a key whose value is null.
 */
using System;
using System.Collections.Generic;

namespace FTM.Data.CommandDescription
{
    /// <summary>
    /// Obraz dat pred a po operaci
    /// </summary>
    /// <remarks>Slovnik je bohuzel case sensitive</remarks>
    internal class NewOldData
    {
        /// <summary>
        /// Stav do
        /// </summary>
        public IDictionary<string, object> Old { get; }

        /// <summary>
        /// Stav po
        /// </summary>
        public IDictionary<string, object> New { get; }

        public NewOldData(IDictionary<string, object> oldDataDictionary, IDictionary<string, object> newDataDictionary)
        {
            Old = oldDataDictionary ?? new Dictionary<string, object>();
            New = newDataDictionary ?? new Dictionary<string, object>();
        }

        public bool IsChanged(string columnName)
        {
            return !IsNotChanged(columnName);
        }

        public bool IsNotChanged(string columnName)
        {
            // A column is unchanged when both sides hold equal values, or when it is absent from
            // both. A key present on one side only counts as changed, even if its value is null.
            bool inOld = Old.ContainsKey(columnName);
            bool inNew = New.ContainsKey(columnName);
            if (inOld && inNew)
            {
                return Object.Equals(Old[columnName], New[columnName]); // Jen obecna kontrola
            }

            return inOld == inNew;
        }

        /// <summary>
        /// Nova hodnota je a stara ne nebo stara je null
        /// </summary>
        public bool IsAdded(string columnName)
        {
            if (!New.ContainsKey(columnName))
            {
                return false;
            }

            if (!Old.ContainsKey(columnName))
            {
                return true;
            }

            // A key in both dictionaries with a null old value counts as added, whatever the new
            // value is, including null.
            return Old[columnName] == null;
        }

        /// <summary>
        /// Stara hodnota je a nova ne nebo nova je null
        /// </summary>
        public bool IsRemoved(string columnName)
        {
            if (!Old.ContainsKey(columnName))
            {
                return false;
            }

            if (!New.ContainsKey(columnName))
            {
                return true;
            }

            // This mirrors IsAdded: a key in both dictionaries with a null new value counts as
            // removed.
            return New[columnName] == null;
        }

        public T GetNewValueOrDefault<T>(string key) where T : class
        {
            return GetValueOrDefault<T>(key, New);
        }

        public T GetOldValueOrDefault<T>(string key) where T : class
        {
            return GetValueOrDefault<T>(key, Old);
        }

        private static T GetValueOrDefault<T>(string key, IDictionary<string, object> values) where T : class
        {
            if (!values.TryGetValue(key, out var value))
            {
                return default(T);
            }

            // The "as" cast returns null when the stored value has another type. For example, an
            // int stored under the key yields null for T = string, the same result as a missing
            // key.
            return value as T;
        }
    }
}
