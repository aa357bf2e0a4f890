/*
 * Switches the end-of-match screen between the match view and the payout view that shows the
 * player's stats. PreLoad creates the stats panel once, with instant values, auto update off and
 * counting display. It must run before the other calls that use the panel without a null check.
 * SetToMatchEnd hides the panel and rewinds the transition effects, while SetToPayout shows it and
 * plays them. The fame view is shown, updated and added to only when the current game mode has an
 * event.
 */
using System.Collections.Generic;
using UnityEngine;
using FENRIREX;
using UnityEngine.UI;

public class ResultsMatchEndView : MonoBehaviour 
{
	[SerializeField] private Transform playerStatsContainer;
	[SerializeField] private PlayerStatsViewController playerStatsPrefab;
	[SerializeField] private List<TSEffectsGroup> matchToPayoutEffects = new List<TSEffectsGroup>();

	public PlayerStatsViewController playerStatsInstance { get; private set; }

	public void PreLoad()
	{
		// Repeated calls keep the first instance.
		if(playerStatsInstance != null)
			return;
		
		playerStatsInstance = Instantiate(playerStatsPrefab, playerStatsContainer);
		playerStatsInstance.UpdateValues(forceInstant: true);
		playerStatsInstance.SetAutoUpdateValues(state: false);
		playerStatsInstance.ChangeSetMethod(PlayerStatsViewController.SetMethod.Counting);
		playerStatsInstance.tempFameView.PreLoad();
	}

	public void SetToMatchEnd()
	{
		playerStatsInstance.gameObject.SetActive(false);
		for(int i = 0; i < matchToPayoutEffects.Count; i++)
		{
			matchToPayoutEffects[i].ForceStopManual();
			matchToPayoutEffects[i].ResetToStart();
		}
	}

	public void SetToPayout()
	{
		if(Singleton<GameController>.Instance.GameModeData.gameEventId != GameEventIdentifier.None)
		{
			playerStatsInstance.tempFameView.Show();
		}

		playerStatsInstance.gameObject.SetActive(true);
		for(int i = 0; i < matchToPayoutEffects.Count; i++)
		{
			matchToPayoutEffects[i].Play();
		}
	}

	public ParticleToTarget GetPlayerStatsGoldParticleTarget()
	{
		// Particle target getters return null until PreLoad has made the panel.
		if(playerStatsInstance == null)
			return null;
		return playerStatsInstance.GetGoldParticleTarget();
	}

	public ParticleToTarget GetPlayerStatsXPParticleTarget()
	{
		if(playerStatsInstance == null)
			return null;
		return playerStatsInstance.GetXPParticleTarget();
	}

	public ParticleToTarget GetPlayerStatsFameParticleTarget()
	{
		if(playerStatsInstance == null)
			return null;
		return playerStatsInstance.GetFameParticleTarget();
	}

	public void UpdatePlayerStatsManual()
	{
		// Pushes the latest values into the stats panel without forcing instant display.
		playerStatsInstance.UpdateValues(false);
		if(Singleton<GameController>.Instance.GameModeData.gameEventId != GameEventIdentifier.None)
		{
			playerStatsInstance.tempFameView.PlayManualUpdate();
		}
	}

	public void TempAddFame(int fameAmount)
	{
		if(Singleton<GameController>.Instance.GameModeData.gameEventId != GameEventIdentifier.None)
		{
			playerStatsInstance.tempFameView.Add(fameAmount);
		}
	}
}
