using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The icons of one currency, one entry per size.
/// </summary>
public class CurrencyIconsSO : ScriptableObject
{
	public List<CurrencyIcon> icons = new List<CurrencyIcon>();
}
