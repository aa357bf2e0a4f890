using IdentifierExtensions;
using UnityEngine;

/// <summary>
/// Currency icons by type and size, from the icon sets that CurrencyIconsLoader holds, and the
/// currency names that the server and the data sheets use.
/// </summary>
public static class CurrencyIcons
{
	/// <summary>
	/// Null when the loader is not there or has no icon of that type and size.
	/// </summary>
	public static Sprite GetOutlineSprite(BPCurrencyType type, CurrencyIcon.Size size)
	{
		if (!CurrencyIconsLoader.Exists)
		{
			return null;
		}
		CurrencyIconsSO so = CurrencyIconsLoader.Instance.GetSO(type);
		if (so == null)
		{
			return null;
		}
		CurrencyIcon icon = so.icons.Find(i => i.size == size);
		return icon == null ? null : icon.outlineSprite;
	}

	/// <summary>
	/// Parses a currency name ("gold", "Stars", ...) ignoring case; an empty or unknown name
	/// gives None.
	/// </summary>
	public static BPCurrencyType StringToCurrencyType(string currencyType)
	{
		BPCurrencyType result;
		if (string.IsNullOrEmpty(currencyType) || !currencyType.Trim().TryParseIdentifierEnum(out result))
		{
			return BPCurrencyType.None;
		}
		return result;
	}
}
