/*
 * Turns string arguments that hold JSON command-node trees into readable text; all other strings
 * pass through unchanged. A JSON object is read for a kind key ("t" template, "f" function, "u"
 * constant, "c" collection, "o" owner) and an "n" array of child nodes. Children are formatted
 * recursively before their parent uses them. Templates are looked up as resource strings, first in
 * the current UI culture and then in an optional fallback culture. Functions are handed to
 * FunctionEvaluator.Evaluate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Properties;
using FTM.Shared;
using TaldaTor.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FTM.Data.CommandDescription.FormatInfo
{
	public class CommandNodeFormatInfo : MyFamily.Shared.FormatInfo
	{
		#region Static Fields

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public static readonly CommandNodeFormatInfo Default = GetDefault<string, CommandNodeFormatInfo>();
		#endregion

		#region Constructors

		public CommandNodeFormatInfo() : this(CultureInfo.CurrentUICulture)
		{
		}

		public CommandNodeFormatInfo(CultureInfo fallbackCulture)
		{
			// The fallback culture is stored only when it differs from the current UI culture, so
			// lookups that would repeat the first one are avoided.
			if (fallbackCulture != null
				&& CultureInfo.CurrentUICulture.LCID != fallbackCulture.LCID)
			{
				_fallbackCulture = fallbackCulture;
			}
		}

		#endregion

		#region Overrides

		protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
		{
			if (arg == null)
			{
				return null;
			}

			// Only string arguments are treated as command nodes. Every other non-null value goes
			// to the base formatter.
			if (arg is string arg1)
			{
				return FormatCommandNode(arg1);
			}

			return base.InnerFormat(format, arg, formatProvider);
		}

		#endregion

		#region Helper methods

		string FormatCommandNode(string s)
		{
			// A string that is not wrapped in braces or brackets is returned as is, without any
			// JSON parsing.
			if (!s.StartsWith("{", StringComparison.Ordinal)
				|| !s.EndsWith("}", StringComparison.Ordinal))
			{
				if (!s.StartsWith("[", StringComparison.Ordinal)
					|| !s.EndsWith("]", StringComparison.Ordinal))
				{
					return s;
				}
			}

			try
			{
				var jObject = JsonConvert.DeserializeObject<JObject>(s);
				return FormatCommandNode(jObject);
			}
			catch
			{
				// Input that fails to parse, or that throws while it is being formatted, comes
				// back unchanged.
				return s;
			}
		}

		string FormatCommandNode(JObject jObject)
		{
			if (jObject == null)
			{
				return null;
			}

			var function = FunctionType.Unknown;
			string functionName = null;
			JArray subNodes = null;

			// If an object has several kind keys, the last one read wins. "n" is kept separately
			// and is used whatever the kind.
			foreach (var prop in jObject.Properties())
			{
				switch (prop.Name)
				{
					case "t":
						function = FunctionType.Template;
						functionName = GetStringValue(prop.Value);
						break;

					case "f":
						function = FunctionType.Function;
						functionName = GetStringValue(prop.Value);
						break;

					case "u":
						function = FunctionType.Constant;
						functionName = GetStringValue(prop.Value);
						break;

					case "c":
						function = FunctionType.Collection;
						functionName = null;
						break;

					case "o":
						function = FunctionType.Owner;
						functionName = GetStringValue(prop.Value);
						break;

					case "n":
						subNodes = prop.Value as JArray;
						break;
				}
			}

			// An object with no kind key is formatted as a collection. Its children are joined
			// line by line.
			if (function == FunctionType.Unknown)
			{
				function = FunctionType.Collection;
				functionName = null;
			}

			switch (function)
			{
				case FunctionType.Template:
					// The child results are materialized so they can be indexed as format
					// arguments. For example, {"t":"X","n":[{"u":"a"}]} fills placeholder {0} of
					// resource X with "a".
					return FormatTemplateCommandNode(functionName, ProcessSubNodes(subNodes).ToList());
				case FunctionType.Function:
					return functionName.Evaluate(ProcessSubNodes(subNodes));
				case FunctionType.Constant:
					return FormatConstantCommandNode(functionName);
				case FunctionType.Collection:
					return FormatCollectionCommandNode(ProcessSubNodes(subNodes));
				case FunctionType.Owner:
					return FormatOwnerCommandNode(functionName, ProcessSubNodes(subNodes));
				default:
					return null;
			}
		}

		string FormatTemplateCommandNode(string templateName, IList<string> parameters)
		{
			try
			{
				var s = GetResourceString(templateName);

				// With no parameters the resource text is returned as is, even if it contains
				// placeholders. A missing resource, or fewer parameters than placeholders, makes
				// string.Format throw, and the result is then null.
				switch (parameters?.Count())
				{
					case null:
					case 0:
						return s;
					case 1:
						return string.Format(s, parameters[0]);
					case 2:
						return string.Format(s, parameters[0], parameters[1]);
					case 3:
						return string.Format(s, parameters[0], parameters[1], parameters[2]);
					default:
						return string.Format(s, parameters.Cast<object>().ToArray());
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		static string FormatConstantCommandNode(string constantValue)
		{
			return constantValue;
		}

		/// <summary>
		/// Only the owner title is returned; the child nodes are ignored.
		/// </summary>
		static string FormatOwnerCommandNode(string title, IEnumerable<string> parameters)
		{
			return title;
		}

		static string FormatCollectionCommandNode(IEnumerable<string> parameters)
		{
			return string.Join(Environment.NewLine, parameters);
		}

		string GetStringValue(JToken token)
		{
			// Only JSON string values give a name. Numbers, booleans, null and nested objects
			// yield null.
			if (token is JValue jValue)
			{
				switch (jValue.Type)
				{
					case JTokenType.String:
						return jValue.Value as string;
				}
			}

			return null;
		}

		/// <summary>
		/// The children are produced lazily. Entries of the array that are not JSON objects are
		/// skipped, and each object is formatted only when the caller enumerates it.
		/// </summary>
		IEnumerable<string> ProcessSubNodes(JArray jArray)
		{
			if (jArray == null) yield break;

			foreach (var subNode in jArray)
			{
				if (!(subNode is JObject subNodeObject))
				{
					continue;
				}

				yield return FormatCommandNode(subNodeObject);
			}
		}

		string GetResourceString(string name)
		{
			// GetString without a culture uses the current UI culture. The fallback is tried only
			// when that lookup returns null.
			var resource = Templates.ResourceManager.GetString(name);
			if (resource == null && _fallbackCulture != null)
			{
				resource = Templates.ResourceManager.GetString(name, _fallbackCulture);
			}

			return resource;
		}
		#endregion

		#region Internal Fields
		readonly CultureInfo _fallbackCulture;
		#endregion
	}
}
