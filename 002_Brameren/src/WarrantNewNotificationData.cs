/*
 * Notification for a new warrant quest, allowed outside the menu. Equality compares quest
 * identifiers, so both sides need a quest. A repeat for the same quest replaces the queued one.
 */
using System;

public class WarrantNewNotificationData : NotificationData
{
    public BPQuest quest;

    public WarrantNewNotificationData(NotificationToast prefab, float displayDuration) : base(prefab, displayDuration, onlyInMenu: false)
	{
	}

	public override bool Equals(object other)
	{
		if (other is WarrantNewNotificationData)
		{
            WarrantNewNotificationData otherQuest = (WarrantNewNotificationData)other;
			return quest.Identifier == otherQuest.quest.Identifier;
		}

		return base.Equals(other);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
