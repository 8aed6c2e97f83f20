using System.Collections.Generic;
using System.Text;

namespace EasyStartPack.HelperClasses
{
    internal static class CSV
    {
        /// <summary>
        /// Parses comma-separated text into [line, column]. Fields may be quoted with '"' (a
        /// doubled quote inside stands for one) and then hold commas and line breaks. Blank
        /// lines are skipped; with skipFirstLine the first line is taken as a header and
        /// dropped. columnCount is the widest line; shorter lines are padded with "".
        /// </summary>
        internal static string[,] ParseCSVContents(string contents, bool skipFirstLine, out uint lineCount, out uint columnCount)
        {
            var lines = new List<List<string>>();
            var line = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, lineHasData = false;
            for (int i = 0; i <= contents.Length; i++)
            {
                char c = i < contents.Length ? contents[i] : '\n';
                if (quoted)
                {
                    if (c == '"' && i + 1 < contents.Length && contents[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                        quoted = false;
                    else
                        field.Append(c);
                }
                else if (c == '"')
                {
                    quoted = lineHasData = true;
                }
                else if (c == ',')
                {
                    line.Add(field.ToString());
                    field.Clear();
                    lineHasData = true;
                }
                else if (c == '\n')
                {
                    if (lineHasData || field.Length > 0)
                    {
                        line.Add(field.ToString());
                        lines.Add(line);
                    }
                    line = new List<string>();
                    field.Clear();
                    lineHasData = false;
                }
                else if (c != '\r')
                {
                    field.Append(c);
                }
            }
            if (skipFirstLine && lines.Count > 0)
                lines.RemoveAt(0);

            lineCount = (uint)lines.Count;
            columnCount = 0;
            foreach (var l in lines)
                if (l.Count > columnCount)
                    columnCount = (uint)l.Count;
            var result = new string[lineCount, columnCount];
            for (int l = 0; l < lines.Count; l++)
                for (int col = 0; col < columnCount; col++)
                    result[l, col] = col < lines[l].Count ? lines[l][col] : string.Empty;
            return result;
        }
    }
}
