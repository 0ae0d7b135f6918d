/*
 * Wraps two column-to-value dictionaries, old and new, and answers per-column questions for the
 * builders. A column missing from a dictionary is not the same as one present with null. IsChanged
 * treats those two cases as different, while IsAdded and IsRemoved treat a null value like a
 * missing one.
 */
namespace FTM.Data.CommandDescription
{
    #region References
    using System.Collections.Generic;
    #endregion
    /// <summary>
    /// Данные о старых и новых значениях полей в объекте
    /// </summary>
    internal class NewOldData
    {
        public IDictionary<string, object> Old { get; }

        public IDictionary<string, object> New { get; }

        #region Constructors

        public NewOldData(IDictionary<string, object> oldDataDictionary, IDictionary<string, object> newDataDictionary)
        {
            // Null dictionaries are replaced by empty ones, so ContainsKey and the indexers never
            // run on null.
            Old = oldDataDictionary ?? new Dictionary<string, object>();
            New = newDataDictionary ?? new Dictionary<string, object>();
        }

        #endregion

        /// <summary>
        /// Было ли изменение данных
        /// </summary>
        public bool IsChanged(string columnName)
        {
            return !IsNotChanged(columnName);
        }

        /// <summary>
        /// Не было ли изменения данных
        /// </summary>
        public bool IsNotChanged(string columnName)
        {
            var oldRecordContainsKey = Old.ContainsKey(columnName);
            var newRecordContainsKey = New.ContainsKey(columnName);

            if (oldRecordContainsKey && newRecordContainsKey)
            {
                // object.Equals compares boxed values by value, so 5 and 5 are equal. A boxed int
                // and a boxed long of the same number are not equal.
                return Equals(Old[columnName], New[columnName]);
            }

            // If only one side has the column, it counts as changed; if neither has it, it counts
            // as unchanged. For example, Old holding Date while New lacks it gives IsNotChanged
            // false.
            return !oldRecordContainsKey == !newRecordContainsKey;
        }

        /// <summary>
        /// Было ли добавление записи для поля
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

            // When the column is present in both, it counts as added only if the old value was
            // null.
            return Old[columnName] == null;
        }

        /// <summary>
        /// Было ли удаление записи для поля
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

            // When the column is present in both, it counts as removed only if the new value is
            // null.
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
            // A missing key and a value of another type both give null, so callers cannot tell
            // these cases apart.
            if (!values.TryGetValue(key, out var value))
            {
                return null;
            }

            return value as T;
        }
    }
}
