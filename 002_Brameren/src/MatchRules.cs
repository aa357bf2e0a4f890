/*
 * Serializable settings for one match: mode, goal, timers, player count and map filters. Classes,
 * helpers, hazards and obstacles each pair an allow flag or limitation with its own value list.
 * There are also toggles for sudden death, ghosts, skills and player gear, plus the list of spawn
 * collections used.
 */
using System;

[Serializable]
public class MatchRules
{
    public PlayModeType mode;
    public byte goal;
    public int timer;
    public int tieBreakerTimer;
    public int suddenDeathTimer;
    public int players;
    public MapIdentifier[] mapFilters;
    public ClassLimitation classLimitation;
    public PlayerClassIdentifier[] classLimitationValues;
    public bool allowHelpers;
    public HelperIdentifier[] helperValues;
    public bool allowHazards;
    public HazardIdentifier[] hazardValues;
    public bool allowObstacles;
    public ObstaclesIdentifier[] obstacleValues;
    public bool allowSuddenDeath;
    public bool allowGhosts;
    public bool allowSkillsActive;
    public bool allowSkillsPassive;
	public bool usePlayerGear;
	public int[] spawnCollectionsUsed;
}
