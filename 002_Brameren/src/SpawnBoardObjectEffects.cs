/// <summary>
/// Registers an already created board object on a tile with the board manager. It takes the object
/// and the tile as two data items and fails the parse if either is missing. Because it finalizes at
/// once, both playing and skipping perform the spawn.
/// </summary>
public class SpawnBoardObjectEffects : BaseEffects
{
	private BoardObject spawnedObject;

	private Tile spawnedTile;

	protected override void Awake()
	{
		base.Awake();
		paramsRequired = 2;
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		spawnedObject = animationData.data[0] as BoardObject;
		if (spawnedObject == null)
		{
			return false;
		}
		spawnedTile = animationData.data[1] as Tile;
		if (spawnedTile == null)
		{
			return false;
		}
		return true;
	}

	protected override void PlayAnimationSub()
	{
		FinalizeAnimation();
	}

	protected override void FinalizeAnimationSub()
	{
		SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(spawnedObject, spawnedTile, false);
	}

	protected override void SkipAnimationSub()
	{
		SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(spawnedObject, spawnedTile, false);
	}
}
