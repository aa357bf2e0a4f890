/*
 * Reads the tutorial steps data sheet and turns a record's generic text fields into typed data for
 * one kind of step. Records are fetched by identifier through the base DataSheetModel. Each getter
 * gives stepDataOne to stepDataFour a meaning of its own and parses them into enums, numbers or
 * string lists. TutorialStepMessenger calls a getter with the identifier of an active step of the
 * matching type, so the same fields mean different things on different rows.
 */
using System.Collections.Generic;
using IdentifierExtensions;

public class TutorialStepsModel : DataSheetModel<TutorialStepsRecord, TutorialStepsRecordRaw, TutorialStepsIdentifier>
{
	public override TutorialStepsRecord CreateDataSheetRecordInstance(TutorialStepsRecordRaw recordRaw)
	{
		return new TutorialStepsRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.TutorialSteps;
	}

	protected override int IdentifierToInt(TutorialStepsIdentifier identifier)
	{
		return (int)identifier;
	}

	public StepType GetStepType(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);
		return tutorialStepsRecord.stepType;
	}

	/// <summary>
	/// A nextStep of None ends a chapter's chain, which TutorialStepMessenger treats as a move to
	/// the next chapter.
	/// </summary>
	public TutorialStepsIdentifier GetNextStep(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);
		return tutorialStepsRecord.nextStep;
	}

	/// <summary>
	/// The first field holds the match rules identifier, the second a comma-separated player list,
	/// and the third a list of player classes.
	/// </summary>
	public CreateMapData GetCreateMapData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		// Players are trimmed after the split, so the text 'P1, P2' gives P1 and P2 without the
		// leading space.
		var players = tutorialStepsRecord.stepDataTwo.Split(',');
		IdentifierExtensions.EnumExtensions.
			TryParseStringToIdentifierCollection(tutorialStepsRecord.stepDataThree, out PlayerClassIdentifier[] classes);
		for (var i = 0; i < players.Length; i++)
		{
			players[i] = players[i].Trim();
		}

		// The map is not stored in the sheet. It comes from MatchRulesModel.GetRandomMap for the
		// parsed rules each time this data is built.
		var matchRulesIdentifier = tutorialStepsRecord.stepDataOne.ParseIdentifierEnum<MatchRulesIdentifier>();

		var createMapData = new CreateMapData
		{
			matchRulesIdentifier = matchRulesIdentifier,
			mapIdentifier = DataManager.MatchRulesModel.GetRandomMap(matchRulesIdentifier),
			players = players,
			classes = classes
		};

		return createMapData;
	}

	public PlayerSpawnData GetPlayerSpawnData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var playerSpawnData = new PlayerSpawnData
		{
			nickName = tutorialStepsRecord.stepDataOne,
			spawnPoint = tutorialStepsRecord.stepDataTwo
		};

		return playerSpawnData;
	}

	/// <summary>
	/// The first field is tried as an obstacle, hazard, helper and resolve identifier, in that
	/// order. The first enum that accepts the text sets the spawn type, so a name valid in two
	/// enums goes to the earlier one. Text that no enum accepts throws InvalidCastException.
	/// </summary>
	public ObjectSpawnData GetObjectSpawnData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		if (tutorialStepsRecord.stepDataOne.TryParseIdentifierEnum<ObstaclesIdentifier>(out var obstacle))
		{
			var objectSpawnData = new ObjectSpawnData
			{
				mapSpawnType = MapSpawnObjectType.Obstacle,
				spawnIndex = (short)obstacle,
				spawnPoint = tutorialStepsRecord.stepDataTwo
			};
			return objectSpawnData;
		}

		if (tutorialStepsRecord.stepDataOne.TryParseIdentifierEnum<HazardIdentifier>(out var hazard))
		{
			var objectSpawnData = new ObjectSpawnData
			{
				mapSpawnType = MapSpawnObjectType.Hazard,
				spawnIndex = (short)hazard,
				spawnPoint = tutorialStepsRecord.stepDataTwo
			};
			return objectSpawnData;
		}

		if (tutorialStepsRecord.stepDataOne.TryParseIdentifierEnum<HelperIdentifier>(out var helper))
		{
			var objectSpawnData = new ObjectSpawnData
			{
				mapSpawnType = MapSpawnObjectType.Helper,
				spawnIndex = (short)helper,
				spawnPoint = tutorialStepsRecord.stepDataTwo
			};
			return objectSpawnData;
		}

		if (tutorialStepsRecord.stepDataOne.TryParseIdentifierEnum<ResolveIdentifier>(out var resolve))
		{
			var objectSpawnData = new ObjectSpawnData
			{
				mapSpawnType = MapSpawnObjectType.Resolve,
				spawnIndex = (int)resolve,
				spawnPoint = tutorialStepsRecord.stepDataTwo
			};
			return objectSpawnData;
		}

		throw new System.InvalidCastException($"Could not parse {tutorialStepsRecord.stepDataOne} into any type of object");
	}

	/// <summary>
	/// int.Parse throws on text that is not a whole number, so a WaitForTurn row needs a number in
	/// its first field.
	/// </summary>
	public TurnData GetTurnData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var turnData = new TurnData
		{
			turn = int.Parse(tutorialStepsRecord.stepDataOne)
		};

		return turnData;
	}

	/// <summary>
	/// Uses the same parse for rounds. The value lands in the RoundData field named turn.
	/// </summary>
	public RoundData GetRoundData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var roundData = new RoundData
		{
			turn = int.Parse(tutorialStepsRecord.stepDataOne)
		};

		return roundData;
	}

	/// <summary>
	/// The fourth field counts as true only when it reads true in any letter case. Any other text
	/// gives false.
	/// </summary>
	public PeddlerData GetPeddlerData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var peddlerData = new PeddlerData
		{
			location = tutorialStepsRecord.stepDataOne.ParseIdentifierEnum<PeddlerLocation>(),
			localizationKey = tutorialStepsRecord.stepDataTwo,
			emotionState = tutorialStepsRecord.stepDataThree.ParseIdentifierEnum<PeddlerEmotionState>(),
			peddlerSkipsStep = tutorialStepsRecord.stepDataFour.ToLower().Equals("true"),
		};

		return peddlerData;
	}

	/// <summary>
	/// The first field lists child step identifiers. Each becomes a TutorialStep that looks up its
	/// own type, and they keep the listed order, so StartStep starts them in that order.
	/// </summary>
	public List<TutorialStep> GetCompositeSteps(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		tutorialStepsRecord.stepDataOne.
			TryParseStringToIdentifierCollection(out TutorialStepsIdentifier[] steps);

		var tutorialSteps = new List<TutorialStep>();
		foreach (var step in steps)
		{
			tutorialSteps.Add(new TutorialStep(step));
		}

		return tutorialSteps;
	}

	public PhaseData GetPhaseData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var phaseData = new PhaseData
		{
			phaseType = tutorialStepsRecord.stepDataOne.ParseIdentifierEnum<PhaseType>()
		};

		return phaseData;
	}

	public TextData GetTextData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var textData = new TextData
		{
			prefabName = tutorialStepsRecord.stepDataOne
		};

		return textData;
	}

	/// <summary>
	/// short.Parse limits ammo to -32768 through 32767. Larger numbers throw OverflowException.
	/// </summary>
	public AdjustAmmoData GetAdjustAmmoData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var adjustAmmoData = new AdjustAmmoData
		{
			nickName = tutorialStepsRecord.stepDataOne,
			ammo = short.Parse(tutorialStepsRecord.stepDataTwo)
		};

		return adjustAmmoData;
	}

	public MoveActionData GetMoveActionData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var moveActionData = new MoveActionData
		{
			nickName = tutorialStepsRecord.stepDataOne,
			tileLocation = tutorialStepsRecord.stepDataTwo
		};

		return moveActionData;
	}

	public ShootActionData GetShootActionData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var shootActionData = new ShootActionData
		{
			nickName = tutorialStepsRecord.stepDataOne,
			tileLocation = tutorialStepsRecord.stepDataTwo,
			extraData = tutorialStepsRecord.stepDataThree
		};

		return shootActionData;
	}

	public ReloadActionData GetReloadActionData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var reloadActionData = new ReloadActionData
		{
			nickName = tutorialStepsRecord.stepDataOne
		};

		return reloadActionData;
	}

	/// <summary>
	/// Text that does not parse falls back to PlayerClassIdentifier.None instead of throwing.
	/// </summary>
	public PlayerClassIdentifier GetCharacterRevealData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		if (tutorialStepsRecord.stepDataOne.TryParseIdentifierEnum<PlayerClassIdentifier>(out var classIdentifier))
		{
			return classIdentifier;
		}

		return PlayerClassIdentifier.None;
	}

	public ChangeAIData GetChangeAIData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var changeAIData = new ChangeAIData
		{
			aiType = tutorialStepsRecord.stepDataOne.ParseIdentifierEnum<AIType>()
		};

		return changeAIData;
	}

	/// <summary>
	/// The second field is the id that TryGetStepInfo_GetIsButton compares against.
	/// </summary>
	public string GetButtonExtraDataId(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		return tutorialStepsRecord.stepDataTwo;
	}

	public DuststormDirectionData GetDuststormDirectionData(TutorialStepsIdentifier identifier)
	{
		var tutorialStepsRecord = GetDataSheetRecord(identifier);

		var result = new DuststormDirectionData
		{
			tileDirection = tutorialStepsRecord.stepDataOne.ParseIdentifierEnum<TileDirection>()
		};

		return result;
	}
}
