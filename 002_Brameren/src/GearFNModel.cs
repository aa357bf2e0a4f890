/*
 * Mirrors the player's gear state from data sections into GearsData. It creates, updates or
 * removes one PlayerGearData per gear id and raises OnGearUpdated after each change and at the end
 * of a batch. The counting methods read that list to produce store and unseen counts, and two
 * methods report gear being seen or used to the server.
 */
using System;
using System.Collections.Generic;
using Brameren;
using IdentifierExtensions;

public class GearFNModel : BaseFoxgloveNetworkModel
{
    public List<PlayerGearData> GearsData;

    public GearFNModel(Dataset userData) : base(userData)
    {
        GearsData = new List<PlayerGearData>();
    }

    public event Action OnGearUpdated;

    /// <summary>
    /// Linear search that returns the first entry with the identifier.
    /// </summary>
    public bool TryGetGearData(GearIdentifier identifier, out PlayerGearData playerGearData)
    {
        for (int i = 0; i < GearsData.Count; i++)
        {
            if (GearsData[i].identifier != identifier)
            {
                continue;
            }

            playerGearData = GearsData[i];
            return true;
        }

        playerGearData = null;
        return false;
    }

    /// <summary>
    /// Counts store listings for gear the player has a record of, has unlocked and has not bought.
    /// Every matching listing counts, so a gear listed twice counts twice.
    /// </summary>
    public int GetGearCountAvailableForPurchase()
    {
        int count = 0;
        List<TownRecord> listings = DataManager.TownModel.GetAllRecordsFor(TownRecord.BuyLocation.Store);
        foreach (TownRecord record in listings)
        {
            if (record.rewardCategory != RewardCategory.Gear)
            {
                continue;
            }

            GearIdentifier gearId = EnumExtensions.ParseIdentifierEnum<GearIdentifier>(record.rewardValue);
            PlayerGearData playerGearData;
            if (!TryGetGearData(gearId, out playerGearData))
            {
                continue;
            }

            if (!playerGearData.isUnlocked || playerGearData.isPurchased)
            {
                continue;
            }

            count++;
        }

        return count;
    }

    /// <summary>
    /// Gear counts as unseen only once it is purchased.
    /// </summary>
    public int GetGearCountUnseen()
    {
        return ArrayEx.Where<PlayerGearData>(GearsData, g => g.isPurchased && !g.isSeen).Length;
    }

    public override void OnSpecificSectionChange(SectionChange change, DataSection ds)
    {
        if (change == SectionChange.Present || change == SectionChange.Modified)
        {
            int id;
            if (!int.TryParse(ds.id, out id))
            {
                return;
            }

            int isUnlocked;
            int isPurchased;
            int activeCooldown;
            bool isSeen;
            // Unlocked and purchased arrive as integers and are true only when exactly 1. is_seen
            // is read as a bool.
            ds.Get("is_unlocked", out isUnlocked, 0);
            ds.Get("is_purchased", out isPurchased, 0);
            ds.Get("active_cooldown", out activeCooldown, 0);
            ds.Get("is_seen", out isSeen, false);

            GearIdentifier identifier = (GearIdentifier)(short)id;
            int index = GearsData.FindIndex(gear => gear.identifier == identifier);
            if (index == -1)
            {
                // Gear ids are narrowed through short to the enum, and unknown ids get a new
                // entry.
                GearsData.Add(new PlayerGearData(identifier));
                index = GearsData.Count - 1;
            }

            GearsData[index].isUnlocked = isUnlocked == 1;
            GearsData[index].isPurchased = isPurchased == 1;
            GearsData[index].activeCooldown = activeCooldown;
            GearsData[index].isSeen = isSeen;

            if (OnGearUpdated != null)
            {
                OnGearUpdated();
            }
        }
        else if (change == SectionChange.Deleted)
        {
            int id;
            if (!int.TryParse(ds.id, out id))
            {
                return;
            }

            GearIdentifier identifier = (GearIdentifier)(short)id;
            int index = GearsData.FindIndex(gear => gear.identifier == identifier);
            if (index != -1)
            {
                GearsData.RemoveAt(index);
            }

            // Listeners are notified even when no entry matched.
            if (OnGearUpdated != null)
            {
                OnGearUpdated();
            }
        }
		else if (change == SectionChange.Finish)
        {
			if (OnGearUpdated != null)
			{
                OnGearUpdated();
            }
        }
    }

    /// <summary>
    /// Marks every gear seen, purchased or not, then notifies listeners and tells the server.
    /// Nothing happens when all were already seen.
    /// </summary>
    public void OnGearSeen()
    {
        bool gearUpdated = false;
        for (int i = 0; i < GearsData.Count; i++)
        {
            if (!GearsData[i].isSeen)
            {
                GearsData[i].isSeen = true;
                gearUpdated = true;
            }
        }

        if (!gearUpdated)
        {
            return;
        }

        if (OnGearUpdated != null)
        {
            OnGearUpdated();
        }

        UserData.Execute("gear seen", delegate(Json json) {
        }, delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
        });
    }

    /// <summary>
    /// Reports use only for the local player's gear, and not while the board runs from save data.
    /// </summary>
    public void OnGearUsed(long UID, GearIdentifier gearIdentifier)
    {
        if(SingleSceneSingleton<BoardManager>.Instance.usingSaveData)
        {
            return;
        }

        long currentUID = SingleSceneSingleton<PlayerProfile>.Instance.UID;
        if (currentUID != UID)
        {
            return;
        }

        UserData.Execute("gear used", delegate(Json json)
        {
            json.Name("gearIndex").Value((long)(short)gearIdentifier);
        }, delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
        });
    }
}

public class PlayerGearData
{
    public GearIdentifier identifier;
    public bool isUnlocked;
    public bool isPurchased;
    public int activeCooldown;
    public bool isSeen;

    public PlayerGearData(GearIdentifier gearId)
    {
        identifier = gearId;
    }
}
