using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TaldaTor.Shared
{
    /// <summary>Plain text from RTF (notes are stored as RTF).</summary>
    public static class RtfFormatInfo
    {
        static readonly HashSet<string> SkippedDestinations = new HashSet<string>
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer", "headerl", "headerr",
            "footerl", "footerr", "listtable", "listoverridetable", "rsidtbl", "generator", "xmlnstbl",
            "themedata", "colorschememapping", "datastore", "latentstyles", "object", "field", "fldinst",
        };

        /// <summary>
        /// The text of simple RTF: paragraphs and line breaks become new lines, tabs stay, escaped
        /// and hex/unicode characters are decoded, font/colour tables and other destinations are
        /// dropped, trailing new lines are trimmed. Text that is not RTF is returned as is.
        /// </summary>
        public static string FastRtfToText(string rtf)
        {
            // Only text starting with "{\rtf" after whitespace is read as RTF; anything else, null
            // included, comes back unchanged.
            if (rtf == null || !rtf.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal))
                return rtf;

            var sb = new StringBuilder();
            // Each '{' saves skip and uc and each '}' restores them, so skipping ends with the
            // group that started it; an unmatched '}' is ignored.
            var stack = new Stack<(bool skip, int uc)>();
            bool skip = false;
            int uc = 1, pendingSkip = 0;
            Encoding enc = Latin1();
            var hex = new List<byte>();

            // Runs of \'hh bytes are decoded together so multi-byte code pages get whole
            // characters; every other character flushes the run first.
            void FlushHex()
            {
                if (hex.Count == 0) return;
                if (!skip) sb.Append(enc.GetString(hex.ToArray()));
                hex.Clear();
            }

            for (int i = rtf.Length - rtf.TrimStart().Length; i < rtf.Length; i++)
            {
                char c = rtf[i];
                // A \'hh escape needs two characters after the quote; e.g. "\'e9" adds byte 0xE9
                // and moves i past it, and as a fallback it counts as one skipped character.
                if (c == '\\' && i + 1 < rtf.Length && rtf[i + 1] == '\'' && i + 3 < rtf.Length)
                {
                    if (pendingSkip > 0) { pendingSkip--; i += 3; continue; }
                    if (byte.TryParse(rtf.Substring(i + 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var b))
                        hex.Add(b);
                    i += 3;
                    continue;
                }
                FlushHex();
                switch (c)
                {
                    case '{':
                        stack.Push((skip, uc));
                        break;
                    case '}':
                        if (stack.Count > 0) (skip, uc) = stack.Pop();
                        break;
                    case '\r':
                    case '\n':
                        break;
                    case '\\':
                        if (i + 1 >= rtf.Length) break;
                        char n = rtf[i + 1];
                        if (!char.IsLetter(n))
                        {
                            i++;
                            // \* marks the group as an ignorable destination, skipped until its
                            // closing brace.
                            if (n == '*') { skip = true; break; }
                            if (pendingSkip > 0) { pendingSkip--; break; }
                            if (skip) break;
                            if (n == '~') sb.Append('\u00A0');
                            else if (n == '_') sb.Append('-');
                            else if (n == '\\' || n == '{' || n == '}') sb.Append(n);
                            else if (n == '\r' || n == '\n') sb.Append('\n');
                            break;
                        }
                        int start = i + 1, j = start;
                        while (j < rtf.Length && char.IsLetter(rtf[j])) j++;
                        string word = rtf.Substring(start, j - start);
                        int k = j;
                        if (k < rtf.Length && (rtf[k] == '-' || char.IsDigit(rtf[k]))) { k++; while (k < rtf.Length && char.IsDigit(rtf[k])) k++; }
                        int? param = k > j && int.TryParse(rtf.Substring(j, k - j), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var p) ? p : (int?)null;
                        if (k < rtf.Length && rtf[k] == ' ') k++;
                        i = k - 1;
                        Control(word, param);
                        break;
                    default:
                        if (pendingSkip > 0) { pendingSkip--; break; }
                        if (!skip) sb.Append(c);
                        break;
                }
            }
            FlushHex();
            // Only trailing line breaks and spaces are trimmed.
            return sb.ToString().TrimEnd('\n', '\r', ' ');

            void Control(string word, int? param)
            {
                if (SkippedDestinations.Contains(word)) { skip = true; return; }
                // These three also run inside skipped groups so the code page, uc and pending
                // fallbacks stay right; a code page that cannot be loaded keeps the current
                // encoding.
                switch (word)
                {
                    case "ansicpg":
                        try { if (param != null) enc = Encoding.GetEncoding(param.Value); } catch (Exception) { }
                        return;
                    case "uc": uc = param ?? 1; return;
                    case "u":
                        if (param != null && !skip) sb.Append((char)(param.Value < 0 ? param.Value + 65536 : param.Value));
                        pendingSkip = uc;
                        return;
                }
                if (skip) return;
                switch (word)
                {
                    // Paragraph, line, section and page breaks all become one new line.
                    case "par": case "line": case "sect": case "page": sb.Append('\n'); break;
                    case "tab": sb.Append('\t'); break;
                    case "emdash": sb.Append('\u2014'); break;
                    case "endash": sb.Append('\u2013'); break;
                    case "bullet": sb.Append('\u2022'); break;
                    case "lquote": sb.Append('\u2018'); break;
                    case "rquote": sb.Append('\u2019'); break;
                    case "ldblquote": sb.Append('\u201C'); break;
                    case "rdblquote": sb.Append('\u201D'); break;
                }
            }
        }

        static Encoding Latin1()
        {
            // Code page 1252 falls back to ISO-8859-1 when getting it throws.
            try { return Encoding.GetEncoding(1252); }
            catch (Exception) { return Encoding.GetEncoding("iso-8859-1"); }
        }
    }
}
