/// <summary>
/// Counts a match's kills and deaths into one MatchResolveData record.
/// </summary>
public class MatchStatsModel
{
    public MatchResolveData Data = new MatchResolveData();

    public void OnKill()
    {
        Data.kills++;
    }

    public void OnDeath()
    {
        Data.deaths++;
    }
}
