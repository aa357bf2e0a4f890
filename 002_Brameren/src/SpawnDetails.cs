/// <summary>
/// Value type that holds an ActionResultsIdentifier, min and max pairs for spawn timer and
/// lifetime, a weight and a maxAlive count. The constructor takes weight second, which differs from
/// the field order, so arguments must follow the parameter list.
/// </summary>
public struct SpawnDetails
{
    public ActionResultsIdentifier relationShipIdentifier;
    public int minSpawnTimer;
    public int maxSpawnTimer;
    public int minLifetime;
    public int maxLifetime;
    public int weight;
    public int maxAlive;

    public SpawnDetails(ActionResultsIdentifier relationShipIdentifier, int weight, int minSpawnTimer, int maxSpawnTimer, int minLifetime, int maxLifetime, int maxAlive)
    {
        this.relationShipIdentifier = relationShipIdentifier;
        this.weight = weight;
        this.minSpawnTimer = minSpawnTimer;
        this.maxSpawnTimer = maxSpawnTimer;
        this.minLifetime = minLifetime;
        this.maxLifetime = maxLifetime;
        this.maxAlive = maxAlive;
    }
}
