/*
 * Per-player tally of one match's events, built up by the On... methods and later read to work out
 * rewards. Kills grow a kill streak. Once the streak reaches the settings threshold, it sets a
 * wanted bounty and then raises it, up to a settings maximum; a death resets the streak. Holdup
 * and swindle gold are derived from the current match ante.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MatchResolveData
{
    public byte kills = 0;
    public byte killStreak = 0;
    public byte revenge = 0;
    public byte distinctions = 0;
    public byte deaths = 0;
    public byte shootCount = 0;
    public byte moveCount = 0;
    public byte reloadCount = 0;

    public bool wanted = false;
    public int wantedBounty = 0;
    public int wantedBountyEarned = 0;

    public byte struggleWinCount = 0;
    public byte buckedCount = 0;
    public byte tornadoCount = 0;
    public byte ghostParalyzeCount = 0;
    public int swindleCount = 0;
    public int holdupCount = 0;
    
    public float gearBonus = 1f;

    public List<byte> killedHazardIds = new List<byte>();

	public MatchResolveData() { }

    public MatchResolveData(MatchResolveData copyObject)
    {
        this.kills = copyObject.kills;
        this.killStreak = copyObject.killStreak;
        this.revenge = copyObject.revenge;
        this.distinctions = copyObject.distinctions;
        this.deaths = copyObject.deaths;
        this.gearBonus = copyObject.gearBonus;

        this.wanted = copyObject.wanted;
        this.shootCount = copyObject.shootCount;
        this.moveCount = copyObject.moveCount;
        this.reloadCount = copyObject.reloadCount;
        this.wantedBounty = copyObject.wantedBounty;
        this.wantedBountyEarned = copyObject.wantedBountyEarned;
        // Unlike the counters, the hazard list is assigned by reference, so both objects then hold
        // the same list.
        this.killedHazardIds = copyObject.killedHazardIds;

        this.struggleWinCount = copyObject.struggleWinCount;
        this.buckedCount = copyObject.buckedCount;
        this.tornadoCount = copyObject.tornadoCount;
        this.ghostParalyzeCount = copyObject.ghostParalyzeCount;
        this.holdupCount = copyObject.holdupCount;
        this.swindleCount = copyObject.swindleCount;
    }

    public void OnKill(MatchAnteIdentifier killerMatchAnte)
    {
        this.kills++;
        this.killStreak++;
        int becomeWantedKillStrek = DataManager.SettingsModel.GetKillsToBecomeWanted();
        // Reaching the threshold exactly sets the bounty to the ante's start value, and each kill
        // past it adds the ante's bonus. Example: threshold 3, start 100 and bonus 50 give 0, 0,
        // 100, 150, 200 over five kills without a death.
        if (this.killStreak == becomeWantedKillStrek)
        {
            this.wantedBounty = DataManager.MatchAnteModel.GetBountyStart(killerMatchAnte);
        }
        if (this.killStreak > becomeWantedKillStrek)
        {
            this.wantedBounty += DataManager.MatchAnteModel.GetBountyBonus(killerMatchAnte);
        }

        int maxBounty = 0;
        // The cap is applied after every kill, including kills before the threshold.
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.NormalWantedMaxBounty, out maxBounty);
        if (this.wantedBounty > maxBounty)
        {
            this.wantedBounty = maxBounty;
        }
    }

    public void OnWantedBountyEarned(int bounty)
    {
        wantedBountyEarned += bounty;
    }

    public void OnDeath()
    {
        this.deaths++;
        // Only the streak resets; an existing bounty and the wanted flag stay as they are.
        this.killStreak = 0;
    }

    public void OnShoot()
    {
        this.shootCount++;
    }

    public void OnMove()
    {
        this.moveCount++;
    }

    public void OnReload()
    {
        this.reloadCount++;
    }

    public void OnTornado()
    {
        this.tornadoCount++;
    }

    public void OnBucked()
    {
        this.buckedCount++;
    }

    public void OnParalyze()
    {
        this.ghostParalyzeCount++;
    }

    public void OnWinStruggle()
    {
        this.struggleWinCount++;
    }

    public void OnSwindle(int count)
    {
        this.swindleCount += count;
    }

    public void OnHoldup(int count)
    {
        this.holdupCount += count;
    }

    public void OnHazardKilled(HazardIdentifier hazardIdentifier)
    {
        var id = (byte)hazardIdentifier;
        this.killedHazardIds.Add(id);
    }

    public int GetHoldupGold()
    {
        // Gold per holdup is the ante times the bandit class's primary passive effectiveness at
        // its current rarity, rounded up before multiplying by the count. Example: ante 200 and
        // effectiveness 0.25 give 50 per holdup, so 4 holdups give 200.
        var matchAnte = DataManager.MatchAnteModel.GetMatchAnte(GameController.Instance.GameModeData.goldMatchAnte);

        var bandit_rarity = MetaGame.CharacterCards.GetCurrentRarity(PlayerClassIdentifier.Bandit);

        float matchAnteMutliplier = 0;
        DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(PlayerClassIdentifier.Bandit, bandit_rarity, out matchAnteMutliplier);

        return (Mathf.CeilToInt(matchAnte * matchAnteMutliplier) * holdupCount);
    }

    public int GetSwindleGold()
    {
        var matchAnte = DataManager.MatchAnteModel.GetMatchAnte(GameController.Instance.GameModeData.goldMatchAnte);
        // Swindle gold is 5% of the ante, rounded up, for each swindle. Example: ante 90 gives
        // ceil(4.5) = 5, so 3 swindles give 15.
        return (Mathf.CeilToInt(matchAnte * 0.05f) * this.swindleCount);
    }
}
