using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Brameren
{
    /// <summary>
    /// Row-by-row reader over a CSV text, handed out by Parse.CsvText. The first line names the
    /// columns; blank lines are skipped; a quoted cell may hold commas, line breaks and doubled
    /// quotes. ReadAll visits the current row's columns and moves on to the next row.
    /// </summary>
    public class ParseCsv
    {
        /// <summary>
        /// True once every row has been read (at once for a text without data rows).
        /// </summary>
        public bool done { get; private set; }

        private readonly string[] columns;
        private readonly List<string[]> rows;
        private readonly CsvTuner tuner;
        private int row;
        private int cell;

        internal ParseCsv(string text, CsvTuner tuner)
        {
            this.tuner = tuner;
            rows = Split(text ?? string.Empty);
            columns = rows.Count > 0 ? rows[0] : new string[0];
            if (rows.Count > 0)
            {
                rows.RemoveAt(0);
            }
            done = rows.Count == 0;
        }

        /// <summary>
        /// Calls onColumn with each column name of the current row; inside it the caller reads the
        /// cell with Read or passes it with Skip. Afterwards the reader stands on the next row.
        /// </summary>
        public void ReadAll(Action<string> onColumn)
        {
            if (done)
            {
                return;
            }
            if (tuner != null)
            {
                tuner.OnRow();
            }
            for (int i = 0; i < columns.Length; i++)
            {
                cell = i;
                onColumn(columns[i]);
            }
            row++;
            done = row >= rows.Count;
        }

        public void Read(ref string value)
        {
            value = Next();
        }

        /// <summary>
        /// An empty or unreadable cell leaves value as it was.
        /// </summary>
        public void Read(ref int value)
        {
            int.TryParse(Next(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public void Read(ref float value)
        {
            float.TryParse(Next(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public void Skip()
        {
            Next();
        }

        private string Next()
        {
            string[] cells = rows[row];
            string value = cell < cells.Length ? cells[cell] : string.Empty;
            if (tuner != null)
            {
                value = tuner.OnValue(columns[cell], value);
            }
            cell++;
            return value;
        }

        private static List<string[]> Split(string text)
        {
            List<string[]> result = new List<string[]>();
            List<string> cells = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '\n';
                if (quoted)
                {
                    if (c != '"') sb.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') { quoted = true; any = true; }
                else if (c == ',') { cells.Add(sb.ToString()); sb.Length = 0; any = true; }
                else if (c == '\n' || c == '\r')
                {
                    if (any || sb.Length > 0)
                    {
                        cells.Add(sb.ToString());
                        result.Add(cells.ToArray());
                    }
                    cells.Clear(); sb.Length = 0; any = false;
                }
                else sb.Append(c);
            }
            return result;
        }
    }
}
