/*
 * Maps a function name from a command node to a formatter that turns its already-formatted child
 * strings into display text. Evaluate parses the name and dispatches on it; any function it does
 * not list yields null. Most formatters use only the first parameter. Location, owner, color and
 * master-source field formatters read the whole list. Numbers are parsed first, and input that
 * cannot be parsed gives null, an empty string or the input itself, depending on the formatter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Shared;
using FTM.Shared.Utilities;
using FTM.Shared.Utilities.MasterSource;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using Sex = TaldaTor.Shared.Interfaces.Sex;

namespace FTM.Data.CommandDescription.FormatInfo
{
	internal static class FunctionEvaluator
	{
		#region Evaluate
		
		public static string Evaluate(this string functionName, IEnumerable<string> parameters)
		{
			// Evaluate is called as an extension on the function name by CommandNodeFormatInfo for
			// "f" nodes, with a lazily formatted parameter sequence.
			var parsedFunctionName = FunctionMapping.ParseFunctionName(functionName);
			switch (parsedFunctionName)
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
			}

			return null;
		}
		#endregion
		
		#region Format functions
		
		static string FormatFactType(string parameter)
		{
			return parameter;
		}
		
		static string FormatSex(string parameter)
		{
			if (parameter == null)
			{
				return null;
			}

			// The text is translated into the Sex enum and then formatted through
			// SexFormatInfo.Default, so display wording comes from that formatter.
			Sex translatedParameter = FTM.Shared.Utils.TranslateSex(parameter);

			return SexFormatInfo.Default.Format(null, translatedParameter, null);
		}

		static string FormatFactDate(string parameter)
		{
			return parameter?.DecodeDate().ToString();
		}
		
		static string FormatTaskDateTime(string parameter)
		{
			// A due date must be an integer. It is decoded by DecodeDateTime and shown as a
			// two-digit day, an abbreviated month name and a four-digit year in the current UI
			// culture.
			if (!int.TryParse(parameter, out var intParameter))
			{
				return null;
			}

			var dateTime = intParameter.DecodeDateTime();
			return dateTime.ToString("dd MMM yyyy", CultureInfo.CurrentUICulture);
		}
		
		static string FormatTaskPriority(string parameter)
		{
			if (parameter == null)
			{
				return null;
			}

			if (!int.TryParse(parameter, out var intParameter))
			{
				return null;
			}

			// Values 0 and up are cast to Priority. Only Low, Normal and High map to a header
			// string; any other number, or non-numeric text, gives null.
			switch ((Priority) intParameter)
			{
				case Priority.Low:
					return GlobalStrings.TaskPriorityHeader1;
				case Priority.Normal:
					return GlobalStrings.TaskPriorityHeader2;
				case Priority.High:
					return GlobalStrings.TaskPriorityHeader3;
				default:
					return null;
			}
		}

		static string FormatKinship(string parameter)
		{
			return parameter?.ToKinship();
		}

		static string FormatRelationshipNature(string parameter)
		{
			// Debug.Assert checks only in debug builds. In release builds, a null makes TryParse
			// fail and null is returned.
			Debug.Assert(parameter != null);

			// Enum.TryParse accepts member names (case-sensitive) and numeric text. Numeric text
			// is returned as the matching member name, or as the number itself if no member has
			// that value. Text that cannot be parsed is returned unchanged.
			if (!Enum.TryParse<RelationshipNature>(parameter, out var relationshipNature))
			{
				return parameter;
			}

			return relationshipNature.ToString();
		}

		static string FormatRelationshipStatus(string parameter)
		{
			Debug.Assert(parameter != null);

			if (!Enum.TryParse<RelationshipStatus>(parameter, out var relationshipStatus))
			{
				return parameter;
			}

			return relationshipStatus.ToString();
		}

		static string FormatColor(IEnumerable<string> parameters)
		{
			// Colors are joined with the current UI culture's list separator, for example "," in
			// en-US. TranslateColor currently returns each name unchanged.
			return string.Join(CultureInfo.CurrentUICulture.TextInfo.ListSeparator, parameters.Select(TranslateColor));
		}

		static string TranslateColor(string color)
		{
			return color;
		}

		static string FormatRichTextFormat(string parameter)
		{
			return parameter.FastRtfToText();
		}

		static string FormatLocation(IEnumerable<string> parameters)
		{
			// The sequence is materialized once, so the count check and indexed reads do not
			// enumerate it again.
			var enumeratedParameters = parameters as IList<string> ?? parameters.ToList();

			if (enumeratedParameters.Count < 2)
			{
				return string.Empty;
			}

			// Latitude and longitude are parsed with the invariant culture, so "51.5" and "-0.12"
			// read the same in every locale. Parameters after the second are ignored.
			if (!float.TryParse(enumeratedParameters[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
				|| !float.TryParse(enumeratedParameters[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
			{
				return string.Empty;
			}
		
			return LocationUtils.BuildLocationDisplayString(latitude, longitude);
		}

		static string FormatOwner(IEnumerable<string> parameters)
		{
			return parameters.FirstOrDefault();
		}

		static string FormatMasterSourceType(string parameter)
		{
			if (!int.TryParse(parameter, out var intParameter))
			{
				return null;
			}

			return MasterSourceFormatHelper.GetTitle(intParameter);
		}

		static string FormatMasterSourceTemplateDataField(IEnumerable<string> parameters)
		{
			// Fewer than two parameters give an empty string, but numbers that cannot be parsed
			// give null, so callers see different results for these two cases.
			var enumeratedParameters = parameters as IList<string> ?? parameters.ToList();
			
			if (enumeratedParameters.Count < 2)
			{
				return string.Empty;
			}
			
			if (!int.TryParse(enumeratedParameters[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var masterSourceType)
			    || !int.TryParse(enumeratedParameters[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var fieldNumber))
			{
				return null;
			}
			
			return MasterSourceFormatHelper.GetTitle(masterSourceType, fieldNumber);
		}
		#endregion
	}
}
