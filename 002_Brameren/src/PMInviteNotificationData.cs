/*
 * Private match invite notification, shown only while the menu exists. Equals compares hostUID
 * alone, so a decline built with just the host's UID matches the queued invite.
 */
using System;

public class PMInviteNotificationData : NotificationData
{
    public string hostUID;
    public string hostName;

    public PMInviteNotificationData(NotificationToast prefab, float displayDuration) : base(prefab, displayDuration, onlyInMenu: true)
	{
	}

	public override bool Equals(object other)
	{
		if (other is PMInviteNotificationData)
		{
			PMInviteNotificationData otherInvite = (PMInviteNotificationData)other;
			return hostUID == otherInvite.hostUID;
		}

		return base.Equals(other);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
