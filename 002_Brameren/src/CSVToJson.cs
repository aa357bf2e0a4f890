using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public static class CSVToJson
{
    /// <summary>
    /// Split the csv string into an array of strings suitable for generating a JSON object
    /// in the CsvRowToJsonObject function.
    /// </summary>
    /// <param name="csv">String buffer of entire CSV file</param>
    /// <returns></returns>
    public static List<string> CsvToJson(string csv)
    {
        string[] lines = csv.Split('\n');

        if (lines.Length <= 0)
            return new List<string>();

        int ColumnCount = 0;

        for (int i = 0; i < lines.Length; i++)
        {
            string[] items = SplitCsvLine(lines[i]);

            if (items.Length > ColumnCount)
                ColumnCount = items.Length;
        }

        // The first line is the header and supplies the keys, so data rows start at index 1.
        string[] columns = SplitCsvLine(lines[0]);
        List<string> lineByLine = new List<string>();

        for (int i = 1; i < lines.Length; i++)
        {
            string[] items = SplitCsvLine(lines[i]);

            // A trailing newline leaves an empty last line, which becomes "{}".
            string jsonStr = CsvRowToJsonObject(columns, items);
            lineByLine.Add(jsonStr);
        }

        return lineByLine;
    }

    /// <summary>
    /// Converts a single line of CSV data to JSON object string.
    /// 
    /// e.g. for data such as:
    /// 
    /// id, name, description
    /// 1, bob, some guy
    /// 2, timmy, awesome dude
    /// 
    /// When called with args:
    /// CsvRowToJsonObject( CSVColumns, CSVRow );
    /// 
    /// Will provide a string such as: 
    /// 
    /// {"id":"1", "name":"bob", "description":"some guy"}
    /// 
    /// </summary>
    /// <param name="columns">JSON object keys</param>
    /// <param name="row">Row of CSV data</param>
    /// <returns></returns>
    static string CsvRowToJsonObject(string[] columns, string[] row)
    {
        string returnStr = "{";

        for (int i = 0; i < row.Length; ++i)
        {
            // Fields past the end of the header get an empty key. Rows shorter than the header
            // omit the remaining keys.
            string colStr = (i < columns.Length) ? columns[i] : null;
            if (colStr == null)
                colStr = string.Empty;

            string rowStr = row[i];
            if (rowStr == null)
                rowStr = string.Empty;

            // No comma after the last pair.
            string ending = (i < row.Length - 1) ? "," : string.Empty;

            returnStr += string.Format("\"{0}\":\"{1}\"{2}", JsonEscape(colStr), JsonEscape(rowStr), ending);
        }

        returnStr += "}";

        return returnStr;
    }

    private static string JsonEscape(string s)
    {
        // Backslashes are escaped first so the ones added before quotes are not doubled: a"b
        // becomes a\"b.
        return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    /// <summary>
    /// Breaks a single line of CSV into an array of string elements.
    /// </summary>
    /// <param name="line">Line of CSV</param>
    /// <returns></returns>
    public static string[] SplitCsvLine(string line)
    {
        // An empty field matches through the lookahead on the next comma, so "a,,b" gives
        // ["a","","b"]. A trailing empty field after the last comma is dropped. Quoted fields keep
        // doubled quotes as written.
        return (from System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line,
        @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
        System.Text.RegularExpressions.RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }
}
