/*
 * One flat serializable strongbox reward row: a card total plus, for each of nine reward kinds, a
 * float drop value and an int min and max. StrongboxRewardsRecord groups each triple into a Drop.
 */
using System;

[Serializable]
public class StrongboxRewardsRecordRaw : DataSheetRecordRaw
{
    public int cardstotal;
    public float commondrop;
    public int commonmin;
    public int commonmax;
    public float uncommondrop;
    public int uncommonmin;
    public int uncommonmax;
    public float raredrop;
    public int raremin;
    public int raremax;
    public float epicdrop;
    public int epicmin;
    public int epicmax;
    public float legendarydrop;
    public int legendarymin;
    public int legendarymax;
    public float pokerdrop;
    public int pokermin;
    public int pokermax;
    public float spursdrop;
    public int spursmin;
    public int spursmax;
    public float starsdrop;
    public int starsmin;
    public int starsmax;
    public float golddrop;
    public int goldmin;
    public int goldmax;
}
