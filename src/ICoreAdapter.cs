/// <summary>
/// The platform's core services (reviews, cloud data, notifications); one adapter per platform.
/// </summary>
public abstract class ICoreAdapter
{
	/// <summary>
	/// Init runs from this base constructor, after the subclass's field initializers but before its
	/// constructor body, so Init must not rely on anything that body sets.
	/// </summary>
	protected ICoreAdapter()
	{
		Init();
	}

	protected abstract void Init();
	public abstract void AskForReview(int launchesUntilPromt, float hoursUntilFirstPromt, float hoursBetweenPrompts, string title, string IngameMessage);
	public abstract bool IsCracked();
	public abstract string GetCloudData();
	public abstract void LoadCloudData();
	public abstract string GetStoreLink();
	public abstract void RegisterPushnotification();
	public abstract void ReviewNow();
	public abstract void SaveCloudData(string data);
	public abstract void SendLocalNotification(float seconds, string message, CoreManager.eNotificationRepeatInterval repeat);
}
