/*
 * Bridges live tuning data into the data manager. Awake creates the DataManager, and Start waits
 * for the loader's dataset before subscribing to its section changes. When a "tun" section is
 * modified, its rows are rebuilt as flat JSON objects and each one is queued as an update for the
 * sheet type named by the section's file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brameren;
using ParseExtensions;

/// <summary>
/// Immutable message carrying one changed record's index, its JSON and the sheet it belongs to,
/// handed to DataManager.QueueUpdate.
/// </summary>
public class DataSheetRecordUpdate
{
    public readonly int recordIndex;
    public readonly string json;
    public readonly DataSheetType dataSheetType;

    public DataSheetRecordUpdate(int recordIndex, string json, DataSheetType modelType)
    {
        this.recordIndex = recordIndex;
        this.json = json;
        this.dataSheetType = modelType;
    }
}

public class RuntimeModelDataManager : MonoBehaviour
{
    private void Awake()
	{
        //First load the data.
        DataManager.Create();
    }

    /// <summary>
    /// Runs as a coroutine that yields one frame at a time until the dataset exists, so
    /// subscription happens only once there is something to subscribe to.
    /// </summary>
    private IEnumerator Start()
    {
		//Wait until the Dataset has been created.
		while (FoxgloveLoader.Dataset == null)
			yield return null;

		//Register for data Updates.
        FoxgloveLoader.Dataset.Subscribe(OnSectionChange);
    }

	private void OnDestroy()
	{
        FoxgloveLoader.Dataset.Unsubscribe(OnSectionChange);
    }

    private void OnSectionChange(SectionChange change, DataSection dataSection)
	{
        // Only modifications to tuning sections are handled; additions, removals and other section
        // types are ignored.
        if (change == SectionChange.Modified && dataSection.type == "tun")
			ParseTuningCallback(dataSection);
	}

    private void ParseTuningCallback(DataSection dataSection)
	{
		dataSection.Get("file", out string file);
        if (file == "servershared")
			return;

        // The file name is matched to a DataSheetType ignoring case; a name with no matching enum
        // member makes Enum.Parse throw.
        DataSheetType dataSheetType = (DataSheetType)System.Enum.Parse(typeof(DataSheetType), file, true);

		GetJson (dataSection, out List<RecordJson> recordList);
        foreach (var item in recordList)
        {
            DataManager.Instance.QueueUpdate(new DataSheetRecordUpdate(item.index, item.json, dataSheetType));
        }
    }

    /// <summary>
    /// Rows repeat in slots of three, where null nodes also take up a slot: slot 0 is the record
    /// index, slot 1 is a list of key/value nodes, and anything in slot 2 is skipped.
    /// </summary>
    public bool GetJson (DataSection dataSection, out List<RecordJson> records)
    {
        records = new List<RecordJson>();

        List<ParseNode> nodes = dataSection.Get("rows").value as List<ParseNode>;

        string json = string.Empty;
        int sectionIndex = 0;
        int recordIndex = -1;

        foreach (var node in nodes)
        {
            if (node.value == null)
            {
                sectionIndex++;
                continue;
            }

            // e.g. nodes [7, params, null] give sectionIndex 0, 1, 2: 7 is read as the index,
            // params become the JSON, and null just advances the count.
            switch (sectionIndex % 3)
            {
                //When index % 3 == 0, then the node value is the record index.
                case 0:
                    json = "{";
                    string nodeIndex = node.value.ToString();
                    nodeIndex.TryParseInt(out recordIndex);
                    break;
                case 1:
                    // Non-null params alternate key then value; e.g. hp, 10, name, x becomes
                    // {"hp":"10","name":"x"}, with every value written as a quoted string.
                    List<ParseNode> nodeParams = node.value as List<ParseNode>;
                    int typeIndex = 0;

                    foreach (var nodeParam in nodeParams)
                    {
                        if (nodeParam.value == null)
                        {
                            continue;
                        }
                        // Counting only non-null params keeps the odd and even positions for keys
                        // and values aligned when null nodes sit between them.
                        typeIndex++;

                        //type is value
                        if (typeIndex % 2 == 0)
                        {
                            json += ":";
                        }
                        //type is key
                        else
                        {
                            if (typeIndex != 1)
                                json += ",";
                        }
                        json += "\"" + nodeParam.value.ToString() + "\"";
                    }
                    json += "}";
                    // The record is tagged with the index read in the latest slot 0.
                    records.Add(new RecordJson(json, recordIndex));
                    break;
            }
            sectionIndex++;
        }
        return true;
    }
}

/// <summary>
/// Pairs a rebuilt JSON object with its record index until it is wrapped into a
/// DataSheetRecordUpdate.
/// </summary>
public class RecordJson
{
    public string json;
    public int index;

    public RecordJson(string json, int index)
    {
        this.json = json;
        this.index = index;
    }
}
