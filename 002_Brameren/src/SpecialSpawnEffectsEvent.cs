/// <summary>
/// Spawns a board object on a tile through BoardManager.OnObjectSpawned. The object is kept as an
/// int and cast to BoardObject at run time. Running passes playInstantiate as given, while skipping
/// always passes false.
/// </summary>
public class SpecialSpawnEffectsEvent : BaseEffectsEvent
{
    public int animator;
    public bool playInstantiate;

    public Tile spawnTile;

    public SpecialSpawnEffectsEvent(int animator, Tile spawnTile, bool playInstantiate, bool queueAnimation) : base(queueAnimation)
    {
        this.spawnTile = spawnTile;
        this.playInstantiate = playInstantiate;
        this.animator = animator;
    }

    public override void RunAnimation()
    {
        SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned((BoardObject)animator, spawnTile, playInstantiate);
    }

    public override void SkipAnimation()
    {
        SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned((BoardObject)animator, spawnTile, false);
    }
}
