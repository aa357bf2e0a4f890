/*
 * Asset listing every emote definition: an index, a localization key and an optional sprite. A
 * null sprite makes EmoteObject treat the entry as a text emote.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Contoso Games/Obveren/New EmoteReferenceData")]
public class EmoteReferenceData : ScriptableObject
{
	#region Reference
	[System.Serializable]
	public class EmoteReference
	{
		public int emoteIndex;
		public string textLocalizationKey;
		public Sprite image;
	}
	#endregion 

	#region References
	public List<EmoteReference> references = new List<EmoteReference>();
	#endregion 

	#region Access
	/// <summary>
	/// Linear scan that returns the first entry with the index, so duplicates after it are ignored.
	/// Returns null when nothing matches.
	/// </summary>
	public EmoteReference GetReference(int emoteIndex)
	{
		for(int i = 0; i < references.Count; i++)
		{
			if(references[i].emoteIndex == emoteIndex)
			{
				return references[i];
			}
		}
		return null;
	}
	#endregion 
}
