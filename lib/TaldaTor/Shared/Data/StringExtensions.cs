using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FTM.Shared;

namespace TaldaTor.Shared.Data
{
    public static class StringExtensions
    {
        /// <summary>The kinship role with every step in its neutral form: "FM" gives "PP", "H" gives "E".</summary>
        public static string Neuterize(this string role)
        {
            if (string.IsNullOrEmpty(role)) return role;
            return new string(role.Select(c => KinshipRole.Index(c) >= 0 ? KinshipRole.Neutral[KinshipRole.Index(c)] : c).ToArray());
        }

        /// <summary>A kinship role code as words: "F" gives "Father", "FM" "Father's mother".</summary>
        public static string ToKinship(this string role)
        {
            if (string.IsNullOrEmpty(role)) return role;
            var sb = new StringBuilder();
            foreach (var c in role)
            {
                var word = Word(c);
                if (word == null) return role;
                sb.Append(sb.Length == 0 ? char.ToUpperInvariant(word[0]) + word.Substring(1) : "'s " + word);
            }
            return sb.ToString();
        }

        static string Word(char c)
        {
            switch (c)
            {
                case 'E': return "spouse";
                case 'H': return "husband";
                case 'W': return "wife";
                case 'P': return "parent";
                case 'F': return "father";
                case 'M': return "mother";
                case 'C': return "child";
                case 'S': return "son";
                case 'D': return "daughter";
                case 'G': return "sibling";
                case 'B': return "brother";
                case 'Z': return "sister";
                default: return null;
            }
        }

        /// <summary>
        /// The plain text of simple RTF (see RtfFormatInfo); text that is not RTF is kept. With
        /// singleLine, line breaks and tabs become single spaces (for titles).
        /// </summary>
        public static string RTFToPlainText(this string rtf, bool singleLine)
        {
            var text = RtfFormatInfo.FastRtfToText(rtf);
            return singleLine && text != null ? Regex.Replace(text, @"\s*[\r\n\t]+\s*", " ").Trim() : text;
        }
    }
}
