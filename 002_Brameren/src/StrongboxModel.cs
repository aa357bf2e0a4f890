/*
 * Answers lookups about strongbox types from the strongbox data sheet: countdown before opening,
 * card count, localization key and icon texture. Each record-based getter falls back to a neutral
 * value when no record is found, returning an empty string, 0, or the identifier itself. Icons are
 * loaded through the visual identifier, so a box whose record names another box's look shares that
 * box's art.
 */
using UnityEngine;

public class StrongboxModel : DataSheetModel<StrongboxRecord, StrongboxRecordRaw, StrongboxIdentifier>
{
	public StrongboxModel()
	{
	}

	public override StrongboxRecord CreateDataSheetRecordInstance(StrongboxRecordRaw recordRaw)
	{
		return new StrongboxRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.Strongbox;
	}

	protected override int IdentifierToInt(StrongboxIdentifier identifier)
	{
		return (short)identifier;
	}

	public string GetOpenTimeString(StrongboxIdentifier identifier)
	{
		StrongboxRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		if (dataSheetRecord == null)
		{
			return string.Empty;
		}
		int countdownTimeInSeconds = dataSheetRecord.countdownTimeInSeconds;
		return TimeToStringUtil.SecondsToStringDynamic(countdownTimeInSeconds, true);
	}

	public int GetSecondsToOpen(StrongboxIdentifier identifier)
	{
		StrongboxRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		if (dataSheetRecord == null)
		{
			return 0;
		}
		return dataSheetRecord.countdownTimeInSeconds;
	}

	public int GetCardsInChest(StrongboxIdentifier identifier)
	{
		StrongboxRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		if (dataSheetRecord == null)
		{
			return 0;
		}
		return dataSheetRecord.cardsInChest;
	}

	public string GetStrongboxTitle(StrongboxIdentifier identifier)
	{
		string arg = identifier.ToString().ToLowerInvariant();
		// The key comes from the lowercased enum name without any sheet lookup, so an identifier
		// named Foo gives "strongbox_foo_name".
		return string.Format("strongbox_{0}_name", arg);
	}

	public Texture2D GetStrongboxTexture(StrongboxIdentifier identifier)
	{
		identifier = this.GetVisualStrongboxIdentifier(identifier);
		// The icon name uses the visual identifier's enum name as written, such as
		// "Strongbox_Foo", loaded at 512 size from the strongbox icon folder.
		string identifier2 = string.Format("Strongbox_{0}", identifier.ToString());
		return IconBundle.LoadIconTexture(IconFolderTypes.StrongBoxes, IconSizeTypes.X512, identifier2);
	}

	public StrongboxIdentifier GetVisualStrongboxIdentifier(StrongboxIdentifier identifier)
	{
		StrongboxRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		if (dataSheetRecord == null)
		{
			return identifier;
		}
		return dataSheetRecord.visualIdentifier;
	}
}
