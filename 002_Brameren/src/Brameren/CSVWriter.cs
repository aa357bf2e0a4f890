/*
 * Collects rows as column-to-text maps and renders them as comma-separated text whose header lists
 * every column name seen, in first-seen order across all rows. Set writes into the current row,
 * starting one if none exists yet, and NewLine begins the next; a row lacking a column gets an
 * empty cell there.
 */
namespace Brameren {
	using System.Text;
	using System.Collections.Generic;

	public class CSVWriter {

		private Dictionary<string, string> cline;
		private List<Dictionary<string, string>> lines = new List<Dictionary<string, string>>();

		public CSVWriter() {}

		public void Set(string column, string data) {
			if (lines.Count == 0) { NewLine(); }

			if (!string.IsNullOrEmpty(data)) {
				// Non-empty strings are wrapped in double quotes; null or empty becomes an empty
				// cell with no quotes.
				cline[column] = "\"" + data + "\"";
			} else {
				cline[column] = string.Empty;
			}		
		}

		public void Set(string column, int data) {
			if (lines.Count == 0) { NewLine(); }
			cline[column] = data.ToString();
		}

		public void Set(string column, float data) {
			if (lines.Count == 0) { NewLine(); }
			// Invariant culture keeps the decimal point as '.', so 1.5 never renders as 1,5 and
			// splits into two cells.
			cline[column] = data.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public void Set(string column, bool data) {
			Set(column, data ? 1 : 0);
		}

		public void NewLine() {
			cline = new Dictionary<string, string>();
			lines.Add(cline);
		}

		public override string ToString() {
			var header = new List<string>();

			foreach (var line in lines) {
				foreach (var kv in line) {
					if (!header.Contains(kv.Key)) { header.Add(kv.Key); }
				}
			}
		
			var sb = new StringBuilder();

			// write up the column names and put them in a data structure so we can keep the order of them
			// (since enumerating a dictionary gives random order)
			for (var i = 0; i < header.Count; i ++) {
				if (i > 0) { sb.Append(","); }
				sb.Append(header[i]);
			}

			// write down each line
			for (var j = 0; j < lines.Count; j ++) {
				sb.Append("\n");
				for (var i = 0; i < header.Count; i ++) {
					if (i > 0) { sb.Append(","); }
					if (lines[j].ContainsKey(header[i])) {
						sb.Append(lines[j][header[i]]);
					}
				}
			}
			return sb.ToString();
		}


	}

}
