/*
 * Parses comma-separated text, from a string, a Resources TextAsset or a file, into a header of
 * column names plus one current row at a time. FromString reads the header and moves past its line
 * break. Each NextLine then fills a map from column to value, which the Get overloads read,
 * undoing quote and newline escapes and parsing ints, floats and bools. An optional CsvTuner is
 * told of each row and may rewrite each value before it is stored. Empty input leaves a reader
 * with no columns whose NextLine returns false at once.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Globalization;
using UnityEngine;

namespace Brameren
{
    public class CSVReader
    {
        public bool ignoreMissingColumns;

        /// <summary>
        /// Column name to index; for a duplicate name the later index wins here, while columns
        /// keeps both entries.
        /// </summary>
        private Dictionary<string, int> columnsr = new Dictionary<string, int>();
        /// <summary>
        /// Current row by column name, cleared at each NextLine.
        /// </summary>
        private Dictionary<string, string> line = new Dictionary<string, string>();

        private string data;
        /// <summary>
        /// Read position in data and its length; pos == len means end of input.
        /// </summary>
        private int pos, len;
        private CsvTuner tuner;

        public string[] columns { get; private set; }

        void FromString(string s)
        {
            data = s;
            pos = 0;
            len = data.Length;

            var names = new List<string>();
            var i = 0;
            while (!EOL)
            {
                var name = NextField();
                if (columnsr.ContainsKey(name))
                {
                    Debug.LogError(string.Format("({0}): Duplicate column: {1}", this, name));
                }
                columnsr[name] = i++;
                names.Add(name);
            }

            columns = names.ToArray();

            // pos sits on the header's line break, so this call reads no fields and only skips the
            // break; for a,b\r\n1,2 the row stays empty and pos moves to 1, and the caller's first
            // NextLine returns the first data row.
            NextLine();
        }

        public static CSVReader LoadFromString(string data, CsvTuner tuner = null)
        {
            var ret = new CSVReader();
            ret.tuner = tuner;

            if (string.IsNullOrEmpty(data))
            {
                return ret;
            }

            ret.FromString(data);
            return ret;
        }

        public static CSVReader LoadFromFile(string fileName, CsvTuner tuner = null)
        {
            var ret = new CSVReader();
            ret.tuner = tuner;

            // A Resources asset of that name is preferred; otherwise the name is read as a file
            // path, and if neither exists the reader stays empty.
            var asset = Resources.Load(fileName) as TextAsset;
            if(asset != null)
            {
                ret.FromString(asset.text);
            }
            else if (File.Exists(fileName))
            {
                using (var reader = new StreamReader(fileName))
                {
                    var csv = reader.ReadToEnd();
                    ret.FromString(csv);
                }
            }

            return ret;
        }

        public string rawData { get { return data; } }
        bool EOL { get { return EOF || data[pos] == '\r' || data[pos] == '\n'; } }
        bool EOF { get { return pos==len; } }

        string NextField()
        {
            var quoted = 0;
            var start = pos;
            // Stops at a comma, CR or LF only when no quote is open; a quote opens when none is
            // open and closes unless a backslash precedes it, so a doubled quote closes and
            // reopens.
            while (!EOF && (data[pos] != ',' && data[pos] != '\r' && data[pos] != '\n' || quoted > 0))
            {
                if (data[pos] == '"' && quoted == 0) quoted++;
                else if (data[pos] == '"' && data[pos - 1] != '\\') quoted--;
                pos++;
            }

            // A field starting with a quote loses its first and last character, so "x,y" gives
            // x,y; escapes inside are left for Get to undo.
            var ret = data[start] == '"' ? data.Substring(start+1, pos-start-2) : data.Substring(start, pos-start);
            // Consumes the separator so the next field starts at pos; a line break is left for EOL
            // to see.
            if (!EOF && data[pos] == ',') pos++;
            return ret;
        }

        public bool NextLine()
        {
            if (EOF)
            {
                return false;
            }

            // Tell the tuner we're about to read a new line
            if (tuner != null) tuner.OnRow();

            line.Clear();

            var i = 0;
            while (!EOL)
            {
                AddToLine(i++, NextField());
            }

            // Add an empty value if the last field is an empty string
            if (i == columns.Length - 1)
            {
                // For columns a,b the row 1, ends at the line break after one field, so the last
                // column is filled with an empty value.
                AddToLine(i++, string.Empty);
            }

            // Skips any run of CR and LF, so blank lines between rows are passed over.
            while (!EOF && (data[pos] == '\r' || data[pos] == '\n'))
            {
                pos++;
            }

            return true;
        }

        private void AddToLine(int index, string value)
        {
            if (tuner != null)
            {
                // The tuner sees the raw value with escapes still in it and may replace it.
                value = tuner.OnValue(columns[index], value);
            }
            line[columns[index]] = value;
        }

        public string Get(string column, string def="") {
            string val;
            if (line.TryGetValue(column, out val))
            {
                // undo excel double double quote escapes
                val = val.Replace("\"\"", "\"");
                // undo SVN's CSV converter
                val = val.Replace("\\\"", "\"");
                // remove new lines escape
                val = val.Replace("\\n", "\n");
                // An empty value returns def, like a missing column but without the log.
                return (string.IsNullOrEmpty(val)) ? def : val;
            }
            if (!ignoreMissingColumns) Debug.LogError("CSVReader: invalid column: "+column);
            return def;
        }

        public bool Get(string column, out int res, int def=0) {
            var v = Get(column, string.Empty);
            // Empty or non-integer text gives def and false.
            if( int.TryParse(v, out res) == false) {
                res = def;
                return false;
            }
            return true;
        }

        public bool Get(string column, out float res, float def=0) {
            res = def;
            var v = Get(column, string.Empty);
            // Invariant culture makes the dot the decimal separator; an empty value returns false
            // with res left at def.
            return ( string.IsNullOrEmpty(v) ) ? false : float.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out res);
        }

        public bool Get(string column, out bool res, bool def=false) {
            res = def;
            var resInt = -1;
            var v = Get(column, string.Empty);
            // Integer text is tried first, so 2 reads as true and 0 as false; otherwise True or
            // False text is parsed.
            if( int.TryParse(v, out resInt) == false) {
                var resBool = false;
                if( bool.TryParse(v, out resBool) == false) {
                    return res;
                }
                res = resBool;
                return true;
            }
            res = ( resInt==0 ) ? false : true;
            return true;
        }

        public bool ContainsColumn(string column)
        {
            return columnsr.ContainsKey(column);
        }
    }
}
