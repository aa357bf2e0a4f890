/*
 * Serializable raw visual rule row with no fields of its own.
 */
using System;

[Serializable]
public class VisualRuleRecordRaw : DataSheetRecordRaw {}
