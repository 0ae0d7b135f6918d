using System;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared.Data
{
    /// <summary>
    /// Formats citations. null: "Title, detail" ("[Unknown source]" without a titled master);
    /// "FRN" the full reference note "Author, Title (Place: Publisher, Date), detail. Text";
    /// "SRN" the short reference note "Author, Title, detail."
    /// </summary>
    public class CitationFormatInfo : FormatInfo
    {
        public const string UnknownCitation = "[Unknown source]";

        public static CitationFormatInfo Default { get; } = GetDefault<ICitation, CitationFormatInfo>();

        /// <summary>True for a citation text formatted without a known source.</summary>
        public static bool IsUnknownCitation(string text)
        {
            return text != null && text.StartsWith(UnknownCitation, StringComparison.Ordinal);
        }

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (!(arg is ICitation citation))
                return base.InnerFormat(format, arg, formatProvider);
            var m = citation.Master;
            switch (format)
            {
                case "FRN":
                    var publication = Join(": ", m?.PublisherLocation, Join(", ", m?.PublisherName, m?.PublishDate));
                    var source = Join(" ", m?.Title, publication.Length == 0 ? null : "(" + publication + ")");
                    // a SourceCitation shows its text only when its Text flag is set
                    var withText = citation is SourceCitation sc ? sc.Info.HasFlag(CitationInfo.Text) : true;
                    return Join(" ", Sentence(Join(", ", m?.Author, source, citation.Location)), withText ? citation.CitationText : null);
                case "SRN":
                    return Sentence(Join(", ", m?.Author, m?.Title, citation.Location));
                default:
                    var title = string.IsNullOrWhiteSpace(m?.Title) ? UnknownCitation : m.Title.Trim();
                    return Join(", ", title, citation.Location);
            }
        }

        static string Join(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
        }

        static string Sentence(string s)
        {
            return s.Length == 0 || s.EndsWith(".", StringComparison.Ordinal) ? s : s + ".";
        }
    }
}
