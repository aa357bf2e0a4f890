/*
 * Base for sudden-death effects that a match switches on once a turn count or a total of dead
 * classes is reached. The game calls PrePriority and PostPriority with the current priority and
 * turn. Each one acts only when that priority matches this effect's priority. It then calls its
 * First hook once and its plain hook on later calls, tracking this with its own started flag.
 * Subclasses override these hooks and GetDangerousTiles, and raise animations through the
 * PlayAnimation and SkipAnimation events.
 */
using UnityEngine;
using System.Collections.Generic;
using LinqExtensions;

public abstract class BaseSuddenDeath
{
	public SuddenDeathIdentifier suddenDeathIdentifier { get; private set; }
	protected MapData mapData;

	public Priority priority;

	public short startTimer;
	public short startKillAmount;
	public short delaySecondKill;

	public bool startedPre;
	public bool startedPost;

	public abstract SuddenDeathSaveData CreateSaveData ();

	public BaseSuddenDeath (MapData mapData, SuddenDeathIdentifier suddenDeathIdentifier, Priority priority, short startTimer, short startKillAmount)
	{
		this.mapData = mapData;
		this.suddenDeathIdentifier = suddenDeathIdentifier;
		this.priority = priority;
		this.startTimer = startTimer;
		this.startKillAmount = startKillAmount;
		this.startedPre = false;
		this.startedPost = false;
	}

	public BaseSuddenDeath (MapData mapData, SuddenDeathSaveData saveData)
	{
		this.mapData = mapData;
		this.suddenDeathIdentifier = saveData.suddenDeathIdentifier;
		this.priority = saveData.priority;
		this.startTimer = saveData.startTimer;
		this.startKillAmount = saveData.startKillAmount;
		// A loaded effect that had already started resumes both phases with the plain hooks rather
		// than the First hooks.
		this.startedPre = saveData.started;
		this.startedPost = saveData.started;
	}


	public void PrePriority (Priority priority, int turn)
	{
		if (this.priority != priority)
			return;

		int deathCount = 0;
		// Counts dead classes across every player's selected classes, and recomputes the count on
		// each call.
		foreach (var playerData in MultiplayerPlayerManager.Instance.PlayersData)
			deathCount += playerData.selectedClasses.CountSafe (i => i.dead);
		
		// The effect starts once either limit is reached. With startTimer 10 and startKillAmount
		// 3, turn 6 with 3 dead classes passes, and so does turn 10 with none.
		if (turn < startTimer && deathCount < startKillAmount)
			return;
		
		if (!startedPre)
		{
			startedPre = true;
			FirstPrePriority ();
		}
		else
		{
			PrePriority ();
		}
	}

	public void PostPriority (Priority priority, int turn)
	{
		if (this.priority != priority)
			return;

		int deathCount = 0;
		foreach (var playerData in MultiplayerPlayerManager.Instance.PlayersData)
			deathCount += playerData.selectedClasses.CountSafe (i => i.dead);

		if (turn < startTimer && deathCount < startKillAmount)
			return;

		if (!startedPost)
		{
			FirstPostPriority();
			startedPost = true;
		}
		else
		{
			PostPriority();
		}
	}


	public delegate void SuddenDeatEvent (SuddenDeathEffectsEvent animationEvent);

	public event SuddenDeatEvent onPlayAnimation;

	public void PlayAnimation (SuddenDeathEffectsEvent animationEvent)
	{
		// A Spawn event also asks the map visualizer, when one exists, to draw this effect before
		// listeners are told.
		if (animationEvent.eventType == SuddenDeathEventType.Spawn && BoardManager.Instance.mapVisualizer != null)
		{
			BoardManager.Instance.mapVisualizer.VisualizeSuddenDeath (this);
		}
			
		if (onPlayAnimation != null)
			onPlayAnimation.Invoke (animationEvent);
	}

	public event SuddenDeatEvent onSkipAnimation;

	public void SkipAnimation (SuddenDeathEffectsEvent animationEvent)
	{
		if (onSkipAnimation != null)
			onSkipAnimation.Invoke (animationEvent);
	}


	protected virtual void FirstPrePriority ()
	{
		
	}

	protected virtual void PrePriority ()
	{
		
	}

	protected virtual void FirstPostPriority ()
	{

	}

	protected virtual void PostPriority ()
	{

	}

	public virtual List<Tile> GetDangerousTiles ()
	{
		return new List<Tile> ();
	}
}
