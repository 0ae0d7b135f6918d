/*
 * Converts between Function enum values and their short string names, in both directions. Both
 * dictionaries are built through Lazy on first use. The reverse table is derived from the forward
 * one, so one pair added there serves both lookups. An unmapped enum value gives null from
 * ToFunctionName, and an unknown name gives Function.Invalid from ParseFunctionName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FTM.Data.CommandDescription.Nodes
{
    /// <summary>
    /// Function name mapping from enum to string and reverse
    /// </summary>
    internal static class FunctionMapping
    {
        /// <summary>
        /// normal mapping - from enum to string
        /// </summary>
        static Lazy<Dictionary<Function, string>> _mapping { get; } = new Lazy<Dictionary<Function, string>>(() =>
        {
            // Each string must be unique, because the reverse table is built with ToDictionary,
            // which throws on a duplicate key the first time ParseFunctionName forces that table.
            return new Dictionary<Function, string>
            {
                { Function.LocalizedFactType,                           "FT" },
                { Function.FactDate,                                    "FDT" },
                { Function.Sex,                                         "SEX" },
                { Function.TaskPriority,                                "TP" },
                { Function.LocalizedColorList,                          "CLL" },
                { Function.LocalizedRelationshipNature,                 "RN" },
                { Function.LocalizedRelationshipStatus,                 "RS" },
                { Function.LocalizedKinship,                            "KIN" },
                { Function.Rtf,                                         "RTF" },
                { Function.TaskDueDate,                                 "TDT" },
                { Function.Location,                                    "LOC" },
                { Function.MasterSourceType,                            "MST" },
                { Function.MasterSourceTemplateDataField,               "MSF" },
                { Function.Owner,                                       "OWN" },
            };
        });
        /// <summary>
        /// reverse mapping - from string to enum
        /// </summary>
        static Lazy<Dictionary<string, Function>> _reverseMapping { get; } = new Lazy<Dictionary<string, Function>>(() => _mapping.Value.ToDictionary(x => x.Value, x => x.Key));
        /// <summary>
        /// maps enum to the function representation
        /// </summary>
        public static string ToFunctionName(this Function function)
        {
            if (_mapping.Value.TryGetValue(function, out string res))
                return res;
            // Any enum member missing from the table, Function.Invalid included, maps to null,
            // which FNode then writes as a JSON null value.
            return null;
        }
        /// <summary>
        /// maps function name to the function enum
        /// </summary>
        public static Function ParseFunctionName(this string functionName)
        {
            // The lookup uses the default case-sensitive comparer, so "rtf" yields
            // Function.Invalid while "RTF" yields Function.Rtf. A null name throws from the
            // dictionary instead of returning Invalid.
            if (!_reverseMapping.Value.TryGetValue(functionName, out Function value))
            {
                return Function.Invalid;
            }
            return value;
        }
    }
}
