/*
 * Player snapshot built on the shared board object fields. It adds the owning UID, ammo and max
 * ammo, class index, the active ability flag and skill, and the gear. It also holds short ID lists
 * of handled scores, handled deaths and swindled objects. The constructor copies each collection
 * into a new list, and LoadSaveData rebuilds a PlayerObject from the snapshot.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerObjectSaveData : BoardObjectSaveData
{
    public long uid; //The players UID

    public short ammo;

    public short maxAmmo;

    public bool activeAbilityUsed;

    public int classDataIndex;

    public List<BaseGearSaveData> gears;

    public List<short> scoresHandled;

    public List<short> deathsHandled;

    public List<short> swindledObjects;

    public ActiveSkillSaveData activeSkill;

    public PlayerObjectSaveData(PlayerObject playerObject) : base(playerObject)
    {
        uid = playerObject.playerData.uid;
        ammo = playerObject.ammo.GetValue();
        maxAmmo = playerObject.maxAmmo.GetValue();
        classDataIndex = playerObject.classDataIndex;
        activeAbilityUsed = playerObject.activeAbilityUsed;
        // The active skill is saved only when one is present; otherwise the field stays null.
        if(playerObject.activeSkill != null)
        {
            activeSkill = playerObject.activeSkill.CreateSaveData();
        }

        gears = new List<BaseGearSaveData>();
        // Each gear saves itself through CreateSaveData, in the order of the player's gear
        // collection.
        foreach (var gear in playerObject.gears)
        {
            gears.Add(gear.CreateSaveData());
        }

        scoresHandled = new List<short>();
        foreach (var score in playerObject.scoresHandled)
        {
            scoresHandled.Add(score);
        }

        deathsHandled = new List<short>();
        foreach (var death in playerObject.deathsHandled)
        {
            deathsHandled.Add(death);
        }

        swindledObjects = new List<short>();
        foreach (var item in playerObject.swindledObjects)
        {
            swindledObjects.Add(item);
        }
    }

    public override BoardObject LoadSaveData(MapData mapData)
    {
        return new PlayerObject(mapData, this);
    }
}
