/*
 * Board object for a resolve, tagged by a ResolveIdentifier that drives its setup, its trigger
 * handling, the tiles it marks for players and its name. Each constructor maps that identifier to
 * an ActionResultsIdentifier for the base BoardObject and records the owner as responsible. It
 * then runs AddResolveValues, which, depending on the kind, attaches ailments, sets a noise
 * radius, or marks the object as first-iteration-only and unsaved with a queued position change.
 * When a custom trigger fires, HandleCustomTrigger dispatches by kind. The TNT, mine and powder
 * keg paths queue a callback that spawns Explosive objects on the tile and its neighbors, and
 * Noise objects within a radius.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using IdentifierExtensions;



public class ResolveObject : BoardObject
{
	/// <summary>
	/// Set once at construction. It selects the setup, trigger handling, tile rules and name used
	/// throughout the class.
	/// </summary>
	public readonly ResolveIdentifier resolveIdentifier;
	/// <summary>
	/// Object credited for this resolve. It may be null, in which case GetSourceObject returns the
	/// resolve itself and nothing is added to responsibleObjects.
	/// </summary>
	public BoardObject owner;



	/// <summary>
	/// Places the object with no starting tile and no adjacent tiles, by passing null and an empty
	/// array to the full constructor.
	/// </summary>
	public ResolveObject (MapData mapData, ResolveIdentifier resolveIdentifier, BoardObject owner) : 
		this (mapData, resolveIdentifier, owner, null, new Tile[0])
	{
		
	}

	public ResolveObject (MapData mapData, ResolveIdentifier resolveIdentifier, BoardObject owner, Tile startingPosition) :
		this (mapData, resolveIdentifier, owner, startingPosition, new Tile[0])
	{
		
	}



	/// <summary>
	/// GetActionResultIdentifier runs inside the base call, so a ResolveIdentifier with no mapping
	/// throws MissingMemberException before any field here is set.
	/// </summary>
	public ResolveObject (MapData mapData, ResolveIdentifier resolveIdentifier, BoardObject owner, Tile startingPosition, Tile[] adjacentTiles, short uniqueIdentifier = -1) : 
		base (mapData, MapSpawnObjectType.Resolve, GetActionResultIdentifier(resolveIdentifier), startingPosition, adjacentTiles, uniqueIdentifier)
	{
		this.owner = owner;
		this.resolveIdentifier = resolveIdentifier;

		if (owner != null)
			responsibleObjects.Add(owner);

		// Setup runs with fromSaveData false, so kinds that guard on that flag create their
		// ailments and noise radius now.
		AddResolveValues (mapData, this, false);

		// When the scene named BOPreviewer is loaded, the constructor stops here. That leaves
		// visualIdentifier unset and never touches BoardManager's map visualizer.
		if (GalraTix.GalraTixManager.GetIsSceneLoaded ("BOPreviewer"))
			return;
		
		this.visualIdentifier = BoardManager.Instance.mapVisualizer.GetVisualIdentifier (this);
	}
		
	/// <summary>
	/// Rebuilds from save data. The owner is looked up by its saved unique identifier, and no
	/// visual identifier is assigned on this path.
	/// </summary>
	public ResolveObject (MapData mapData, ResolveObjectSaveData saveData) : base (mapData, saveData)
	{
		this.owner = mapData.GetBoardObject (saveData.ownerUniqueIdentifier);
		this.resolveIdentifier = saveData.resolveIdentifier;

		if (owner != null)
			responsibleObjects.Add(owner);

		// Setup runs with fromSaveData true, so the bear trap, TNT, powder keg, fire, mine and
		// meat slab paths add no new ailments, passives or noise radius.
		AddResolveValues (mapData, this, true);
	}


	public override string ToString ()
	{
		// Gives the kind followed by the location of the current tile.
		return resolveIdentifier.ToString () + " " + currentPosition.GetValue ().tileLocation.ToString ();
	}

	protected override bool CompareIdentifier (string identifier)
	{
		// Parses the text into a ResolveIdentifier with the IdentifierExtensions helper and
		// compares it with this object's kind.
		return resolveIdentifier == identifier.ParseIdentifierEnum<ResolveIdentifier>();
	}

	public override BoardObjectSaveData CreateSaveData ()
	{
		return new ResolveObjectSaveData (this);
	}

	public override BoardObject GetSourceObject ()
	{
		// The bear trap and mine setups use this to pick the object their trigger-chance ailments
		// belong to.
		if (owner != null)
			return owner;

		return this;
	}


	// Helpers
	public static ActionResultsIdentifier GetActionResultIdentifier(ResolveIdentifier resolveIdentifier)
	{
		// Maps each kind to the action result carried by the base object. Several kinds share a
		// general category: GunTargetSpot becomes BulletWeapon, ShotgunTargetSpot becomes
		// ShotgunWeapon, Punch becomes MeleeWeapon and Saw becomes SawWeapon. Any unlisted
		// identifier throws.
		switch (resolveIdentifier)
		{
		case ResolveIdentifier.BearTrap:
			return ActionResultsIdentifier.BearTrap;
		case ResolveIdentifier.DustStorm:
			return ActionResultsIdentifier.DustStorm;
		case ResolveIdentifier.GunTargetSpot:
			return ActionResultsIdentifier.BulletWeapon;
		case ResolveIdentifier.RattlesnakeBite:
			return ActionResultsIdentifier.RattlesnakeBite;
		case ResolveIdentifier.TNT:
			return ActionResultsIdentifier.TNT;
		case ResolveIdentifier.Explosive:
			return ActionResultsIdentifier.Explosive;
		case ResolveIdentifier.Punch:
			return ActionResultsIdentifier.MeleeWeapon;
		case ResolveIdentifier.PowderKeg:
			return ActionResultsIdentifier.PowderKeg;
		case ResolveIdentifier.Noise:
			return ActionResultsIdentifier.Noise;
		case ResolveIdentifier.Arrow:
			return ActionResultsIdentifier.Arrow;
		case ResolveIdentifier.ShotgunTargetSpot:
			return ActionResultsIdentifier.ShotgunWeapon;
		case ResolveIdentifier.SleepingSpores:
			return ActionResultsIdentifier.SleepingSpores;
		case ResolveIdentifier.GhostSpawner:
			return ActionResultsIdentifier.GhostSpawner;
		case ResolveIdentifier.Spear:
			return ActionResultsIdentifier.Spear;
		case ResolveIdentifier.Intimidate:
			return ActionResultsIdentifier.Intimidate;
		case ResolveIdentifier.Fire:
			return ActionResultsIdentifier.Fire;
		case ResolveIdentifier.Cigar:
			return ActionResultsIdentifier.Cigar;
		case ResolveIdentifier.Mine:
			return ActionResultsIdentifier.Mine;
		case ResolveIdentifier.Knife:
			return ActionResultsIdentifier.Knife;
		case ResolveIdentifier.Swindle:
			return ActionResultsIdentifier.Swindle;
		case ResolveIdentifier.Saw:
			return ActionResultsIdentifier.SawWeapon;
		case ResolveIdentifier.SnareTrap:
			return ActionResultsIdentifier.SnareTrap;
		case ResolveIdentifier.MeatSlab:
			return ActionResultsIdentifier.MeatSlab;
		default:
			throw new MissingMemberException("No type found for ResolveIdentifier");
		}
	}

	public static void AddResolveValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		// Per-kind setup called from both constructors. Kinds with no case here, such as Cigar,
		// Knife and SnareTrap, get no extra setup, and DustStorm, Arrow, GhostSpawner and Spear
		// reach empty methods.
		switch (resolveObject.resolveIdentifier)
		{
		case ResolveIdentifier.BearTrap:
			AddBearTrapValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.DustStorm:
			AddDustStormValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.GunTargetSpot:
			AddGunTargetSpotValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.RattlesnakeBite:
			AddRattlesnakeBiteValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.TNT:
			AddTNTValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Explosive:
			AddExplosiveValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Punch:
			AddPunchValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.PowderKeg:
			AddPowderKegValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Arrow:
			AddArrowValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.ShotgunTargetSpot:
			AddShotGunValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.SleepingSpores:
			AddSleepingSporesValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Noise:
			AddNoiseValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.GhostSpawner:
			AddGhostSpawnerValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Spear:
			AddSpearValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Intimidate:
			AddIntimidateValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Fire:
			AddFireValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Mine:
			AddMineValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Swindle:
			AddSwindleValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.MeatSlab:
			AddMeatSlabValues (mapData, resolveObject, fromSaveData);
			break;
		case ResolveIdentifier.Saw:
			AddSawValues (mapData, resolveObject, fromSaveData);
			break;
		}
	}

	static void AddBearTrapValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		if (!fromSaveData)
		{
			// Only a freshly built bear trap gets this ailment. It is tied to the owner or, when
			// there is none, to the trap itself.
			new TrapOwnerTriggerChanceAilment (mapData, resolveObject, resolveObject.GetSourceObject());
		}
	}

	static void AddDustStormValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		
	}

	static void AddGunTargetSpotValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		// Marks the object for the first iteration only and keeps it out of saving. It then queues
		// a finalize act whose effect is a value change on currentPosition. Shotgun, rattlesnake
		// bite, explosive, punch, sleeping spores, noise, intimidate, swindle and saw repeat these
		// steps, and none of them checks fromSaveData.
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}

	static void AddShotGunValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}

	static void AddRattlesnakeBiteValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}

	static void AddTNTValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		if (!fromSaveData)
		{


			// The TNT trigger callback later passes this radius to GetTilesInRadius to decide
			// where Noise objects go.
			resolveObject.noiseRadius = 2;
			new CustomTriggerTimerAilment (mapData, resolveObject, 2);
		}
	}

	static void AddExplosiveValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}

	static void AddPunchValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}

	static void AddPowderKegValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		if (!fromSaveData)
		{
			// The powder keg sets no noise radius here, so its trigger callback uses whatever
			// noiseRadius the object already holds.
			new PowderKegExplodeTimerAilment (mapData, resolveObject, 5);
		}
	}

	static void AddArrowValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		
	}

	static void AddSleepingSporesValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}

	static void AddNoiseValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}

	static void AddGhostSpawnerValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		
	}

	static void AddSpearValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		
	}

	static void AddIntimidateValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}

	static void AddFireValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		if (!fromSaveData)
		{
			// Only a fresh fire gets this limited-lifetime ailment; a loaded one gets none from
			// here.
			new LimitedLifetimeAilment (mapData, resolveObject, 3);
		}
	}

	static void AddMineValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		if (!fromSaveData)
		{
			// Ties the trigger-chance ailment to the source object and sets the radius that the
			// mine callback uses for Noise.
			new MineOwnerTriggerChanceAilment (mapData, resolveObject, resolveObject.GetSourceObject());
			resolveObject.noiseRadius = 2;
		}	
	}

	static void AddSwindleValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}

	static void AddMeatSlabValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		if (!fromSaveData)
		{
			// Only a fresh meat slab has its passive added through BoardObjectAddition.
			BoardObjectAddition.AddPassive_MeatSlab(resolveObject);
		}
	}

	static void AddSawValues(MapData mapData, ResolveObject resolveObject, bool fromSaveData)
	{
		resolveObject.firstIterationOnly = true;
		resolveObject.save = false;
		FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct(resolveObject);
		new AdjustValueEffects (finalizeBoardAct, resolveObject.currentPosition.CreateValueChangeObject ());
	}


	//DUST STORM NAME
	public override string GetName ()
	{
		// Only the dust storm has its own display name; every other kind returns the same generic
		// text.
		if (resolveIdentifier == ResolveIdentifier.DustStorm)
			return "The Dust Storm";

		return "Some Resolveobject";
	}


	public override List<Tile> GetUnsafeTiles (PlayerObject playerObject)
	{
		var tiles = base.GetUnsafeTiles (playerObject);

		// A player listed in invisibleToUIDs gets only the base tiles, so a resolve hidden from
		// them adds no extra warning tiles.
		if (invisibleToUIDs.Contains (playerObject.playerData.uid))
			return tiles;

		switch (resolveIdentifier)
		{
		case ResolveIdentifier.Mine:
			tiles.AddRange (GetUnsafeTiles_Mine(playerObject));
			break;
		}	

		return tiles;
	}

	List<Tile> GetUnsafeTiles_Mine(PlayerObject playerObject)
	{
		// A mine's unsafe area is its own tile plus each neighbor, so a tile with four neighbors
		// yields five tiles. GetDangerousTiles_Mine marks only the one tile.
		var tiles = new List<Tile> ();

		Tile tile = this.currentPosition.GetValue ();

		tiles.Add (tile);

		foreach (var neighboringTile in tile.neighboringTiles)
		{
			tiles.Add (neighboringTile);
		}

		return tiles;
	}

	public override List<Tile> GetDangerousTiles (PlayerObject playerObject)
	{
		var tiles = base.GetDangerousTiles (playerObject);

		// Follows the same visibility rule as GetUnsafeTiles: a hidden resolve adds nothing for
		// that player.
		if (invisibleToUIDs.Contains (playerObject.playerData.uid))
			return tiles;

		switch (resolveIdentifier)
		{
		case ResolveIdentifier.Mine:
			tiles.AddRange (GetDangerousTiles_Mine (playerObject));
			break;
		}
	
		return tiles;
	}

	List<Tile> GetDangerousTiles_Mine(PlayerObject playerObject)
	{
		return new List<Tile> () { currentPosition.GetValue () };
	}



	protected override void HandleCustomTrigger (List<CustomTriggerData> datas)
	{
		// The base handling runs first. Kinds with no case here, including Fire and Saw, get only
		// the base handling.
		base.HandleCustomTrigger (datas);

		switch (resolveIdentifier)
		{
		case ResolveIdentifier.BearTrap:
			HandleCustomTrigger_Trap (datas);
			break;
		case ResolveIdentifier.PowderKeg:
			HandleCustomTrigger_PowderKeg (datas);
			break;
		case ResolveIdentifier.TNT:
			HandleCustomTrigger_TNT (datas);
			break;
		case ResolveIdentifier.Intimidate:
			HandleCustomTrigger_Intimidate (datas);
			break;
		case ResolveIdentifier.Mine:
			HandleCustomTrigger_Mine (datas);
			break;
		case ResolveIdentifier.Swindle:
			HandleCustomTrigger_Swindle (datas);
			break;
		case ResolveIdentifier.SnareTrap:
			HandleCustomTrigger_SnareTrap (datas);
			break;
		}
	}


	void HandleCustomTrigger_Trap (List<CustomTriggerData> datas)
	{
		// Queues the trap's removal in this order: a remove value change, a position change, the
		// trap-trigger animation, a new animation list, then the removal animation.
		QuickBoardAct quickBoardAct = new QuickBoardAct(this, true);
	
		// The tile is read before the position change is queued, so the removal animation receives
		// the tile the trap stood on.
		Tile tile = this.currentPosition.GetValue ();

		VariableChange variableChangeRemove = this.remove.CreateValueChangeObject (true);
		new AdjustValueEffects (quickBoardAct, variableChangeRemove);

		VariableChange variableChangePosition = this.currentPosition.CreateValueChangeObject ();
		new AdjustValueEffects (quickBoardAct, variableChangePosition);

		new PlayAnimationEffects (quickBoardAct, EffectsEvent.TriggerTrap (this));

		new PlayAnimationEffects (quickBoardAct, EffectsEvent.NewAnimationList (false));

		new PlayAnimationEffects (quickBoardAct, EffectsEvent.Remove (this, tile));
	}

	void HandleCustomTrigger_SnareTrap (List<CustomTriggerData> datas)
	{
		// Runs the same sequence as the bear trap handler, from the same QuickBoardAct setup.
		QuickBoardAct quickBoardAct = new QuickBoardAct(this, true);
	
		Tile tile = this.currentPosition.GetValue ();

		VariableChange variableChangeRemove = this.remove.CreateValueChangeObject (true);
		new AdjustValueEffects (quickBoardAct, variableChangeRemove);

		VariableChange variableChangePosition = this.currentPosition.CreateValueChangeObject ();
		new AdjustValueEffects (quickBoardAct, variableChangePosition);

		new PlayAnimationEffects (quickBoardAct, EffectsEvent.TriggerTrap (this));

		new PlayAnimationEffects (quickBoardAct, EffectsEvent.NewAnimationList (false));

		new PlayAnimationEffects (quickBoardAct, EffectsEvent.Remove (this, tile));
	}

	void HandleCustomTrigger_TNT (List<CustomTriggerData> datas)
	{
		QuickBoardAct quickBoardAct = new QuickBoardAct(this, true);

		// The callback is registered ahead of the remove and position changes. It returns early
		// when currentPosition holds null, so it relies on the position still being set when it
		// runs.
		new CallbackEffects (quickBoardAct, HandleCustomTrigger_TNT_Callback);

		VariableChange variableChangeRemove = this.remove.CreateValueChangeObject (true);
		new AdjustValueEffects (quickBoardAct, variableChangeRemove);

		VariableChange variableChangePosition = this.currentPosition.CreateValueChangeObject ();
		new AdjustValueEffects (quickBoardAct, variableChangePosition);
	}

	void HandleCustomTrigger_TNT_Callback(object[] extraData)
	{
		Tile tile = this.currentPosition.GetValue ();

		if (tile == null)
			return;

		// Each spawned object gets its own BoardObjectIdentifier with this object passed in: one
		// Explosive on the centre tile and one on each neighbor.
		var resolveIdentifier = new BoardObjectIdentifier (mapData, ResolveIdentifier.Explosive, this, string.Empty);

		resolveIdentifier.CreateBoardObject (tile);

		foreach (var neighboringTile in tile.neighboringTiles)
		{
			resolveIdentifier = new BoardObjectIdentifier (mapData, ResolveIdentifier.Explosive, this, string.Empty);
			resolveIdentifier.CreateBoardObject (neighboringTile);
		}

		// Noise goes on every tile that GetTilesInRadius returns for noiseRadius, which
		// AddTNTValues sets to 2 for a fresh TNT.
		var tiles = tile.GetTilesInRadius (this.noiseRadius, true);

		foreach (var noiseTile in tiles)
		{
			resolveIdentifier = new BoardObjectIdentifier (mapData, ResolveIdentifier.Noise, this, string.Empty);
			resolveIdentifier.CreateBoardObject (noiseTile);
		}

		EffectsEvent.Remove (this, tile, true);
	}

	void HandleCustomTrigger_Mine (List<CustomTriggerData> datas)
	{
		// Only interactors whose relationship is bullet, shotgun, explosive, fire or melee are
		// credited. Other interactors still reach this handler but are not added to
		// responsibleObjects.
		foreach (var data in datas)
		{
			if (data.interactor.relationshipIdentifier.GetValue () == ActionResultsIdentifier.BulletWeapon ||
				data.interactor.relationshipIdentifier.GetValue () == ActionResultsIdentifier.ShotgunWeapon ||
				data.interactor.relationshipIdentifier.GetValue () == ActionResultsIdentifier.Explosive ||
				data.interactor.relationshipIdentifier.GetValue () == ActionResultsIdentifier.Fire ||
				data.interactor.relationshipIdentifier.GetValue () == ActionResultsIdentifier.MeleeWeapon)
				responsibleObjects.Add (data.interactor);
		}

		// Removes duplicates, so an object credited twice, such as an owner that also hit the
		// mine, appears only once.
		responsibleObjects = responsibleObjects.DistinctSafeList ();


		// Unlike the bear trap, this act is built with false and queues no animations itself; the
		// explosion comes from the callback.
		QuickBoardAct quickBoardAct = new QuickBoardAct(this, false);

		new CallbackEffects (quickBoardAct, HandleCustomTrigger_Mine_Callback);

		VariableChange variableChangeRemove = this.remove.CreateValueChangeObject (true);
		new AdjustValueEffects (quickBoardAct, variableChangeRemove);

		VariableChange variableChangePosition = this.currentPosition.CreateValueChangeObject ();
		new AdjustValueEffects (quickBoardAct, variableChangePosition);
	}

	void HandleCustomTrigger_Mine_Callback(object[] extraData)
	{
		// Spawns the same explosion as the TNT callback, using the radius set in AddMineValues.
		Tile tile = this.currentPosition.GetValue ();

		if (tile == null)
			return;

		var resolveIdentifier = new BoardObjectIdentifier (mapData, ResolveIdentifier.Explosive, this, string.Empty);

		resolveIdentifier.CreateBoardObject (tile);

		foreach (var neighboringTile in tile.neighboringTiles)
		{
			resolveIdentifier = new BoardObjectIdentifier (mapData, ResolveIdentifier.Explosive, this, string.Empty);
			resolveIdentifier.CreateBoardObject (neighboringTile);
		}

		var tiles = tile.GetTilesInRadius (this.noiseRadius, true);

		foreach (var noiseTile in tiles)
		{
			resolveIdentifier = new BoardObjectIdentifier (mapData, ResolveIdentifier.Noise, this, string.Empty);
			resolveIdentifier.CreateBoardObject (noiseTile);
		}

		EffectsEvent.Remove (this, tile, true);
	}

	void HandleCustomTrigger_PowderKeg (List<CustomTriggerData> datas)
	{
		// Every interactor is credited here, with no filtering and no removal of duplicates.
		foreach (var data in datas)
			responsibleObjects.Add (data.interactor);

		QuickBoardAct quickBoardAct = new QuickBoardAct(this, false);

		// Follows the same order as the TNT handler: the callback is queued before the position
		// change that it depends on.
		new CallbackEffects (quickBoardAct, HandleCustomTrigger_PowderKeg_Callback);

		VariableChange variableChangeRemove = this.remove.CreateValueChangeObject (true);
		new AdjustValueEffects (quickBoardAct, variableChangeRemove);

		VariableChange variableChangePosition = this.currentPosition.CreateValueChangeObject ();
		new AdjustValueEffects (quickBoardAct, variableChangePosition);
	}

	void HandleCustomTrigger_PowderKeg_Callback(object[] extraData)
	{
		Tile tile = this.currentPosition.GetValue ();

		if (tile == null)
			return;

		var resolveIdentifier = new BoardObjectIdentifier (mapData, ResolveIdentifier.Explosive, this, string.Empty);

		resolveIdentifier.CreateBoardObject (tile);

		foreach (var neighboringTile in tile.neighboringTiles)
		{
			resolveIdentifier = new BoardObjectIdentifier (mapData, ResolveIdentifier.Explosive, this, string.Empty);
			resolveIdentifier.CreateBoardObject (neighboringTile);
		}

		var tiles = tile.GetTilesInRadius (this.noiseRadius, true);
	
		foreach (var noiseTile in tiles)
		{
			resolveIdentifier = new BoardObjectIdentifier (mapData, ResolveIdentifier.Noise, this, string.Empty);
			resolveIdentifier.CreateBoardObject (noiseTile);
		}

		EffectsEvent.Remove (this, tile, true);
	}

	void HandleCustomTrigger_Intimidate (List<CustomTriggerData> datas)
	{
		// The act and both animations are built on the owner rather than on this object, so the
		// passive-ability trigger and particle play on the owner.
		QuickBoardAct quickBoardAct = new QuickBoardAct(this.owner, true);


		new PlayAnimationEffects (quickBoardAct, EffectsEvent.TriggerPassiveAbility (this.owner));

		new PlayAnimationEffects (quickBoardAct, EffectsEvent.Particle (this.owner, ParticleType.PassiveSkill, 2f, 0f));
	}

	void HandleCustomTrigger_Swindle (List<CustomTriggerData> datas)
	{
		foreach (var data in datas)
		{
			// Registers one PassiveSwindle interaction from the owner to each interactor through
			// BoardManager's extra-interaction manager. No board act or animation is queued here.
			BoardManager.Instance.extraInteractionManager.AddInteraction (this.owner, data.interactor, ActionSettingsIdentifier.PassiveSwindle);
		}
	}
}
