/// <summary>
/// Holds only the repeat choices for scheduled notifications: none, daily or weekly.
/// </summary>
public static class CoreManager
{
	public enum eNotificationRepeatInterval { None, Day, Week }
}
