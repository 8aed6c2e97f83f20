/*
 * Re-indents a JSON string in one pass over its characters. Brackets and braces open or close a
 * level with a line break, commas start a new line at the current depth, colons get spaces around
 * them, and whitespace outside strings is dropped. String literals are copied unchanged, escapes
 * included.
 */
using System;
using System.Text;

namespace fastJSON
{
    static class Formatter
    {
        /// <summary>
        /// Appended once for each depth level.
        /// </summary>
        public static string Indent = "   ";
        public static void AppendIndent(StringBuilder sb, int count)
        {
            for (; count > 0; --count) sb.Append(Indent);
        }

        public static string PrettyPrint(string input)
        {
            StringBuilder sb = new StringBuilder();
            int depth = 0;
            int length = input.Length;
            char[] json = input.ToCharArray();

            for (int i = 0; i < length; ++i)
            {
                char ch = json[i];
                // The loop copies everything up to the closing quote; the closing quote itself
                // goes through the switch, and the default branch appends it. A backslash is
                // copied together with the next character, so an escaped quote never ends the
                // string.
                if (ch == '"')
                {
                    bool encloseQuote = true;
                    do
                    {
                        sb.Append(ch);
                        // An unterminated string runs past the end of the array and throws
                        // IndexOutOfRangeException.
                        ch = json[++i];
                        if (ch == '\\')
                        {
                            sb.Append(ch);
                            ch = json[++i];
                        }
                        else
                        {
                            if (ch == '"')
                            {
                                encloseQuote = false;
                            }
                        }
                    }
                    while (encloseQuote);
                }
                switch (ch)
                {
                    case '[':
                    case '{':
                        sb.Append(ch);
                        sb.AppendLine();
                        AppendIndent(sb, ++depth);
                        break;
                    case ']':
                    case '}':
                        sb.AppendLine();
                        // Example: {"a":1} becomes three lines: "{", then the indented "a" : 1,
                        // then "}".
                        AppendIndent(sb, --depth);
                        sb.Append(ch);
                        break;
                    case ',':
                        sb.Append(ch);
                        sb.AppendLine();
                        AppendIndent(sb, depth);
                        break;
                    case ':':
                        sb.Append(" : ");
                        break;
                    default:
                        if (!char.IsWhiteSpace(ch))
                        {
                            sb.Append(ch);
                        }

                        break;
                }
            }
            return sb.ToString();
        }
    }
}
