/*
 * Implements the core adapter locally: review prompting consults stored player preferences, the
 * store link is a fixed string, crack detection reports false, and cloud data comes from a field
 * that starts empty.
 */
using UnityEngine;
using System;

public class CoreAdapterEditor : ICoreAdapter
{
    private string cloudData = string.Empty;

    public CoreAdapterEditor() : base() { }

    protected override void Init()
    {

    }

    public override void AskForReview(int launchesUntilPromt, float hoursUntilFirstPromt, float hoursBetweenPrompts, string title, string IngameMessage)
    {
        if (PlayerPrefs.GetInt("RateNever", 0) == 1)
            return;

        // A missing LastRate key yields "no", so the interval check is skipped.
        string storedDate = PlayerPrefs.GetString("LastRate", "no");
        if (storedDate != "no")
        {
            // DateTime.Parse throws if the stored text is not a parsable date.
            DateTime lastRate = DateTime.Parse(storedDate);
            // The (int) cast truncates the window: 0.51 hours is 30.6 minutes, so the window
            // becomes 30 minutes.
            if ((DateTime.Now - lastRate).TotalMinutes < (int)(hoursBetweenPrompts * 60))
                return;
        }
    }

    public override bool IsCracked()
    {
        return false;
    }

    public override string GetCloudData()
    {
        return this.cloudData;
    }

    public override void LoadCloudData()
    {
    }

    public override string GetStoreLink()
    {
        return "Editor";
    }

    public override void RegisterPushnotification()
    {
    }

    public override void ReviewNow()
    {
    }

    public override void SaveCloudData(string data)
    {
    }

    public override void SendLocalNotification(float seconds, string message, CoreManager.eNotificationRepeatInterval repeat)
    {
        
    }
}
