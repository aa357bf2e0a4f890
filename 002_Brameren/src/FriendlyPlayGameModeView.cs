/*
 * Game mode panel for friendly matches. It loads a fixed map background, fills its town sign from
 * the active game mode name and the lobby's start parameters, and opens the friendly match setup
 * from the rules action.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class FriendlyPlayGameModeView : BaseGameModeView
{
	[SerializeField]
	RawImage backgroundImage;

	void Awake()
	{
		MapIdentifier mapId = MapIdentifier.TheBadlands;
		// Builds the lowercase icon name, which here is "mapbackground_thebadlands".
		string mapIdName = "mapbackground_" + mapId.ToString().ToLowerInvariant();
		Texture2D icon = IconBundle.LoadIconTexture (IconFolderTypes.MapBackgrounds, IconSizeTypes.X1024, mapIdName);
        backgroundImage.SetImageTexture(icon);
	}
    
	public override void UpdateView ()
	{
		BannerToFriendlyMatchText ();
        
		string title = Singleton<GameController>.Instance.GetActiveGameModeVisualName ();
		MatchRules matchRules = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.GetActiveStartParams ().MatchRules;
		TownSignInstance.SetValues (title, matchRules.goal, matchRules.mode);
	}
    
	public override void TryStartGame ()
	{
        
	}
    
	public override void OnPressTownSign ()
	{

	}
    
	public override void ShowTownRules ()
	{
		// The rules action opens the create-friendly-match screen instead of a rules popup.
		SingleSceneSingleton<MenuGUIManager>.Instance.PushCreateFriendlyMatch ();
	}

    FriendlyTownSign TownSignInstance { get { return townSignInstance as FriendlyTownSign; } }
}
