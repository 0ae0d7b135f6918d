/*
 * Turns a function name and its string parameters into display text for command descriptions.
 * Evaluate maps the name through FunctionMapping and hands off to one formatter. Most formatters
 * use only the first parameter; the color list, location, owner and template data field formatters
 * take the whole list. Missing or unparsable input mostly gives null, but location and a short
 * template field list give an empty string, and relationship nature and status return the raw
 * text. MasterSourceFormatHelper passes master source lookups to a resolver assigned from outside
 * and yields null or -1 while none is set.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Shared;
using FTM.Shared.Utilities;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


namespace FTM.Data.CommandDescription.FormatInfo
{
    internal static class FunctionEvaluator
    {
        /// <summary>
        /// Unmapped names give null. FirstOrDefault gives null for an empty list, which most
        /// formatters turn into a null result.
        /// </summary>
        public static string Evaluate(this string functionName, IEnumerable<string> parameters)
        {
            switch (FunctionMapping.ParseFunctionName(functionName))
            {
                case Function.LocalizedFactType:
                    return FormatFactType(parameters.FirstOrDefault());
                case Function.Sex:
                    return FormatSex(parameters.FirstOrDefault());
                case Function.FactDate:
                    return FormatFactDate(parameters.FirstOrDefault());
                case Function.TaskDueDate:
                    return FormatTaskDateTime(parameters.FirstOrDefault());
                case Function.TaskPriority:
                    return FormatTaskPriority(parameters.FirstOrDefault());
                case Function.LocalizedKinship:
                    return FormatKinship(parameters.FirstOrDefault());
                case Function.LocalizedRelationshipNature:
                    return FormatRelationshipNature(parameters.FirstOrDefault());
                case Function.LocalizedColorList:
                    return FormatColor(parameters);
                case Function.LocalizedRelationshipStatus:
                    return FormatRelationshipStatus(parameters.FirstOrDefault());
                case Function.Rtf:
                    return FormatRichTextFormat(parameters.FirstOrDefault());
                case Function.Location:
                    return FormatLocation(parameters);
                case Function.Owner:
                    return FormatOwner(parameters);
                case Function.MasterSourceType:
                    return FormatMasterSourceType(parameters.FirstOrDefault());
                case Function.MasterSourceTemplateDataField:
                    return FormatMasterSourceTemplateDataField(parameters);
                    
                default:
                    return null;
            }
        }

        private static string FormatFactType(string parameter)
        {
            // Returned unchanged, with no translation.
            return parameter;
        }

        static string FormatSex(string parameter)
        {
            if (parameter == null)
                return null;

            // The text is converted to a Sex value first, then formatted by the default sex
            // formatter.
            Sex sex = Utils.TranslateSex(parameter);

            return SexFormatInfo.Default.Format(null, sex, null);
        }

        static string FormatFactDate(string parameter)
        {
            if (parameter == null)
                return null;

            // The text is decoded as a date and shown through that value's ToString.
            return parameter.DecodeDate().ToString();
        }

        static string FormatTaskDateTime(string parameter)
        {
            // TryParse fails on null, so no separate null check is needed.
            if (!int.TryParse(parameter, out int dueDate))
                return null;
            // Gives day, short month and four-digit year in the UI culture, for example "05 Mar
            // 2021".
            return NextDbUtil.DecodeDateTime(dueDate).ToString("dd MMM yyyy", CultureInfo.CurrentUICulture);
        }

        static string FormatTaskPriority(string parameter)
        {
            if (parameter == null)
                return null;

            if (!int.TryParse(parameter, out int number))
                return null;

            // Priorities 0, 1 and 2 map to headers 1, 2 and 3, so "1" gives TaskPriorityHeader2;
            // any other number gives null.
            switch (number)
            {
                case 0:
                    return GlobalStrings.TaskPriorityHeader1;
                case 1:
                    return GlobalStrings.TaskPriorityHeader2;
                case 2:
                    return GlobalStrings.TaskPriorityHeader3;
                default:
                    return null;
            }
        }

        static string FormatKinship(string parameter)
        {
            if (parameter == null)
                return null;

            return StringExtensions.ToKinship(parameter);
        }

        static string FormatRelationshipNature(string parameter)
        {
            // Enum.TryParse accepts member names and numeric strings; on failure the raw text is
            // returned.
            if (Enum.TryParse(parameter, out RelationshipNature nature))
                return RelationshipFormatInfo.Format(nature);
            return parameter;
        }

        static string FormatRelationshipStatus(string parameter)
        {
            // Gives the member name, so numeric input that matches a member comes back as that
            // name.
            if (Enum.TryParse(parameter, out RelationshipStatus status))
                return status.ToString();
            return parameter;
        }

        static string FormatColor(IEnumerable<string> parameters)
        {
            // Joined with the UI culture's list separator, so ["Red", "Blue"] gives "Red,Blue"
            // under en-US; an empty list gives an empty string.
            return string.Join(CultureInfo.CurrentUICulture.TextInfo.ListSeparator, parameters.Select(TranslateColor));
        }

        static string TranslateColor(string color)
        {
            return color;
        }

        static string FormatRichTextFormat(string parameter)
        {
            return RtfFormatInfo.FastRtfToText(parameter);
        }

        static string FormatLocation(IEnumerable<string> parameters)
        {
            // The first two entries are latitude and longitude, and any others are ignored.
            var ll = parameters.ToList();
            if (ll.Count < 2)
            {
                return string.Empty;
            }

            // Invariant culture makes "51.5" parse with a dot whatever the UI culture.
            if (!float.TryParse(ll[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float latitude) ||
                !float.TryParse(ll[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float longitude))
            {
                return string.Empty;
            }

            return LocationUtils.BuildLocationDisplayString(latitude, longitude);
        }

        private static string FormatOwner(IEnumerable<string> parameters)
        {
            return parameters.FirstOrDefault();
        }

        static string FormatMasterSourceType(string parameter)
        {
            // TryParse fails on null and non-numeric text, giving null.
            if (!int.TryParse(parameter, out int masterSourceType))
                return null;

            return MasterSourceFormatHelper.GetTitle(masterSourceType);
        }

        static string FormatMasterSourceTemplateDataField(IEnumerable<string> parameters)
        {
            var ll = parameters.ToList();
            // Fewer than two parameters give an empty string, while unparsable numbers give null.
            if (ll.Count < 2)
            {
                return string.Empty;
            }

            // The first entry is the master source type and the second the field number, for
            // example ["3", "2"] gives the title of field 2 of type 3.
            if (!int.TryParse(ll[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int masterSourceType) ||
                !int.TryParse(ll[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int fieldNumber))
            {
                return null;
            }

            return MasterSourceFormatHelper.GetTitle(masterSourceType, fieldNumber);
        }
    }

    public static class MasterSourceFormatHelper
    {
        /// <summary>
        /// The getter is private, so outside code can only assign the resolver.
        /// </summary>
        public static IMasterSourceTitleResolver MasterSourceTitleResolver { private get; set; }

        public static string GetTitle(int masterSourceType)
        {
            return MasterSourceTitleResolver?.GetTitle(masterSourceType);
        }

        public static string GetTitle(int masterSourceType, int fieldNumber)
        {
            return MasterSourceTitleResolver?.GetTitle(masterSourceType, fieldNumber);
        }

        public static int GetTitleIndex(int masterSourceType)
        {
            // -1 stands for no title index while no resolver is set.
            if (MasterSourceTitleResolver == null)
                return -1;
            return MasterSourceTitleResolver.GetTitleIndex(masterSourceType);
        }
    }
}
