/*
 * Patches cell values of a CSV read row by row, using overrides from the tuning dataset's "tun"
 * sections whose file field equals the given file name. A row is identified by its first
 * indexCount values joined with "|", and overrides are looked up by that key and then by column
 * name. Callers call OnRow before each row, then OnValue for every cell in column order; with no
 * overrides every value passes through unchanged.
 */
using System.Collections.Generic;

public class CsvTuner {
	
	protected bool enabled;
	protected string index;
	protected int indexCount;

	protected int currentIndexCount;
	protected string currentIndex;

	protected Dictionary<string, Dictionary<string, string>> data = new Dictionary<string, Dictionary<string, string>>();
	
	public CsvTuner(Brameren.Dataset tuning, string file) {
		tuning.EnumSections("tun", (ds) => {
			string f; ds.Get("file", out f, (string)null);
			if (f != file) { return; }
			
			ds.Get("index", out index, (string)null);
			// Counts the '|' separators plus one: "id|level" gives 8 - 7 + 1 = 2 key columns.
			indexCount = index.Length - index.Replace("|", string.Empty).Length + 1;

			var rows = ds.Get("rows").value as List<Brameren.ParseNode>;
			
			// remove commas so we get a plain key-value vector
			
			for (int i = 0; i < rows.Count; ) {
				if (rows[i].token == Brameren.ParseToken.Comma) {
					rows.RemoveAt(i);
				} else {
					i++;
				}
			}
			
			// After comma removal the list alternates key node and value list; a key seen again
			// merges into the same line, with later cells overwriting earlier ones.
			for (int i = 0; i < rows.Count; i += 2) {
				var keyNode = rows[i + 0];
				var valueNode = rows[i + 1];
				
				var key = keyNode.value as string;
				
				var valueList = valueNode.value as List<Brameren.ParseNode>;
				
				Dictionary<string, string> line;
				if (!data.ContainsKey(key)) {
					data[key] = (line = new Dictionary<string, string>());
				} else {
					line = data[key];
				}
				
				// remove commas so we get a plain key-value vector
				
				for (int j = 0; j < valueList.Count; ) {
					if (valueList[j].token == Brameren.ParseToken.Comma) {
						valueList.RemoveAt(j);
					} else {
						j++;
					}
				}
				
				for (int j = 0; j < valueList.Count; j += 2) {
					var colNode = valueList[j + 0];
					var cellNode = valueList[j + 1];
					line[colNode.value as string] = cellNode.value as string;
				}
			}

		});
	
		if (data.Count == 0) {
			this.enabled = false;
		} else {
			this.enabled = true;
		}
	}

	public void OnRow() {
		currentIndex = null;
		currentIndexCount = 0;
	}

	public string OnValue(string column, string value) {
		if (!enabled) { 
			return value;
		}

		// The first indexCount values are returned unchanged and only build the row key.
		if (currentIndexCount < indexCount) {
			if (currentIndex == null) {
				currentIndex = value;
			} else {
				currentIndex = string.Concat(currentIndex, "|", value);
			}
			currentIndexCount++;
			return value;
		}

		Dictionary<string, string> line;
		if (!data.TryGetValue(currentIndex, out line)) {
			return value;
		}
		
		string patched;
		if (!line.TryGetValue(column, out patched)) {
			return value;
		}

		Brameren.Debug.Logf("CsvTuner: patching {0} = {1} (was {2})", column, patched, value);

		return patched;
	}
}
