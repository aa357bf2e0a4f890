using System.Collections.Generic;

/// <summary>
/// The rows of one language, as stored in a LocalizationDataSO asset.
/// </summary>
[System.Serializable]
public class LocalizationData
{
    public List<ParsedLocalizationRow> LOCALIZATION = new List<ParsedLocalizationRow>();
}
