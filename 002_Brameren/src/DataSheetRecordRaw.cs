/*
 * Serializable raw row holding a text identifier and an integer index.
 */
using System;

[Serializable]
public abstract class DataSheetRecordRaw
{
	public string identifier;
	public int index;
}
