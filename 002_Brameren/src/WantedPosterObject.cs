/*
 * Wanted poster that shows a class portrait and a rounded reward, and raises OnClickedPoster when
 * pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WantedPosterObject : MonoBehaviour
{
	[SerializeField]
	RawImage classImage;

	[SerializeField]
	Text rewardText;

	public event Action OnClickedPoster;

	public void SetPosterData(PlayerClassIdentifier identifier, float rewardValue)
	{
		string PREFIX_CHARACTER = "Character";
		string DEFAULT_HAT_ID = "00";
		// Produces names of the form "Character" plus the identifier text plus "00_hudplayer".
		string imageName = string.Format ("{0}{1}{2}_{3}", PREFIX_CHARACTER, identifier, DEFAULT_HAT_ID, "hudplayer");
        
		IconBundle.LoadIconToImage (classImage, IconFolderTypes.Classes, IconSizeTypes.X512, imageName);
        
		// The reward is rounded to a whole number, so 12.6 shows 13.
		rewardText.SetTextNumber (Mathf.RoundToInt (rewardValue));
	}

    public void OnPressPoster()
    {
        if (OnClickedPoster != null)
        {
            OnClickedPoster();
        }
    }
}
