/*
 * Notification for warrant quest progress, allowed outside the menu. Equality compares quest
 * identifiers, so an update for the same quest replaces the queued entry or refreshes the
 * displayed one.
 */
using System;

public class WarrantProgressNotificationData : NotificationData
{
    public BPQuest quest;

    public WarrantProgressNotificationData(NotificationToast prefab, float displayDuration) : base(prefab, displayDuration, onlyInMenu: false)
	{
	}

	public override bool Equals(object other)
	{
		if (other is WarrantProgressNotificationData)
		{
            WarrantProgressNotificationData otherQuest = (WarrantProgressNotificationData)other;
			return quest.Identifier == otherQuest.quest.Identifier;
		}

		return base.Equals(other);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
