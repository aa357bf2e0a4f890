using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using IdentifierExtensions;
using UnityEngine;

/// <summary>
/// What DataManager needs of every model, whatever its record types.
/// </summary>
public interface IDataSheetModel
{
	DataSheetType GetDataSheetType();
	void LoadRawData();
	void OnModelRecordsApplied();
	void AddRecordUpdate(DataSheetRecordUpdate update);
}

/// <summary>
/// Base of every data sheet model. The sheet is a CSV file named after the DataSheetType's
/// identifier (e.g. "MATCH RULES"), read through CSVReader from DataManager.DATA_SHEET_FOLDER. Each
/// row fills the raw record's fields of the same name as its columns (all cells are text, as in
/// the JSON rows of CSVToJson and RecordJson), and the record parses the raw record. Records are
/// keyed by IdentifierToInt, in sheet order.
/// </summary>
public abstract class DataSheetModel<TDataSheetRecord, TDataSheetRecordRaw, TIdentifier> : IDataSheetModel
	where TDataSheetRecord : DataSheetRecord<TDataSheetRecordRaw, TIdentifier>
	where TDataSheetRecordRaw : DataSheetRecordRaw, new()
	where TIdentifier : struct, IConvertible
{
	protected Dictionary<int, TDataSheetRecord> dataSheetRecords = new Dictionary<int, TDataSheetRecord>();

	private List<TDataSheetRecordRaw> rawRecords;
	private readonly List<DataSheetRecordUpdate> pendingUpdates = new List<DataSheetRecordUpdate>();

	public abstract TDataSheetRecord CreateDataSheetRecordInstance(TDataSheetRecordRaw recordRaw);

	public abstract DataSheetType GetDataSheetType();

	protected abstract int IdentifierToInt(TIdentifier identifier);

	/// <summary>
	/// Reads the sheet on the first call, applies the tuning updates added since the last call to
	/// the raw records (matched by their index; an unknown index adds a row), then builds every
	/// record again. A row whose identifier (or another identifier cell) names no enum value
	/// makes the record throw KeyNotFoundException: that row is logged and left out.
	/// </summary>
	public virtual void LoadRawData()
	{
		if (rawRecords == null)
		{
			rawRecords = ReadSheet();
		}

		foreach (DataSheetRecordUpdate update in pendingUpdates)
		{
			ApplyUpdate(update);
		}
		pendingUpdates.Clear();

		dataSheetRecords.Clear();
		foreach (TDataSheetRecordRaw recordRaw in rawRecords)
		{
			TDataSheetRecord record;
			try
			{
				record = CreateDataSheetRecordInstance(recordRaw);
			}
			catch (KeyNotFoundException)
			{
				Debug.LogError(string.Format("{0}: row {1} ({2}) names an unknown identifier and is skipped", GetDataSheetType().GetIdentifier(), recordRaw.index, recordRaw.identifier));
				continue;
			}
			dataSheetRecords[IdentifierToInt(record.identifier)] = record;
		}
	}

	/// <summary>
	/// Called after the records are built, at load and after every applied tuning update.
	/// </summary>
	public virtual void OnModelRecordsApplied()
	{
	}

	public void AddRecordUpdate(DataSheetRecordUpdate update)
	{
		pendingUpdates.Add(update);
	}

	/// <summary>
	/// Returns null when the sheet has no row for the identifier.
	/// </summary>
	protected TDataSheetRecord GetDataSheetRecord(TIdentifier identifier)
	{
		TDataSheetRecord record;
		dataSheetRecords.TryGetValue(IdentifierToInt(identifier), out record);
		return record;
	}

	private List<TDataSheetRecordRaw> ReadSheet()
	{
		List<TDataSheetRecordRaw> raws = new List<TDataSheetRecordRaw>();
		string sheetName = GetDataSheetType().GetIdentifier();
		Brameren.CSVReader csv = Brameren.CSVReader.LoadFromFile(DataManager.DATA_SHEET_FOLDER + sheetName);
		if (csv.columns == null)
		{
			Debug.LogError("Data sheet not found: " + sheetName);
			return raws;
		}

		// Loading leaves the reader before the first data row.
		while (csv.NextLine())
		{
			TDataSheetRecordRaw recordRaw = CreateRaw();
			foreach (string column in csv.columns)
			{
				SetRawValue(recordRaw, column, csv.Get(column));
			}
			raws.Add(recordRaw);
		}
		return raws;
	}

	/// <summary>
	/// The update's json is one flat object of column names and text values.
	/// </summary>
	private void ApplyUpdate(DataSheetRecordUpdate update)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		try
		{
			using (JsonDocument document = JsonDocument.Parse(update.json))
			{
				foreach (JsonProperty property in document.RootElement.EnumerateObject())
				{
					values[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
				}
			}
		}
		catch (JsonException)
		{
			Debug.LogError(string.Format("{0}: tuning update for row {1} is no JSON object: {2}", GetDataSheetType().GetIdentifier(), update.recordIndex, update.json));
			return;
		}

		TDataSheetRecordRaw recordRaw = rawRecords.Find(r => r.index == update.recordIndex);
		if (recordRaw == null)
		{
			recordRaw = CreateRaw();
			recordRaw.index = update.recordIndex;
			rawRecords.Add(recordRaw);
		}
		foreach (KeyValuePair<string, string> value in values)
		{
			SetRawValue(recordRaw, value.Key, value.Value);
		}
	}

	/// <summary>
	/// Text fields start empty, never null, as in a deserialized Unity object.
	/// </summary>
	private static TDataSheetRecordRaw CreateRaw()
	{
		TDataSheetRecordRaw recordRaw = new TDataSheetRecordRaw();
		foreach (FieldInfo field in typeof(TDataSheetRecordRaw).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.FieldType == typeof(string))
			{
				field.SetValue(recordRaw, string.Empty);
			}
		}
		return recordRaw;
	}

	/// <summary>
	/// Sets the public field named like the column; columns without a field are ignored. An empty
	/// cell gives 0 or false; booleans take "1"/"0" or "true"/"false"; numbers use the invariant
	/// culture. A cell that does not convert is logged and leaves the field as it was.
	/// </summary>
	private void SetRawValue(TDataSheetRecordRaw recordRaw, string column, string value)
	{
		FieldInfo field = typeof(TDataSheetRecordRaw).GetField(column, BindingFlags.Public | BindingFlags.Instance);
		if (field == null)
		{
			return;
		}

		Type type = field.FieldType;
		value = value ?? string.Empty;
		if (type == typeof(string))
		{
			field.SetValue(recordRaw, value);
			return;
		}

		string trimmed = value.Trim();
		try
		{
			if (type == typeof(bool))
			{
				field.SetValue(recordRaw, trimmed == "1" || trimmed.Equals("true", StringComparison.OrdinalIgnoreCase));
			}
			else if (trimmed.Length == 0)
			{
				field.SetValue(recordRaw, Activator.CreateInstance(type));
			}
			else
			{
				field.SetValue(recordRaw, Convert.ChangeType(trimmed, type, CultureInfo.InvariantCulture));
			}
		}
		catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
		{
			Debug.LogError(string.Format("{0}: row {1} column {2}: \"{3}\" is no {4}", GetDataSheetType().GetIdentifier(), recordRaw.index, column, value, type.Name));
		}
	}
}
