// Stand-in for the GameAnalytics v1 Unity SDK (GA, GA_API, GA_Design, GA_Settings): an analytics
// service is not available here, so each design event is written to the log with Debug.Log.
using UnityEngine;

public static class GA
{
    public static GA_Settings SettingsGA = new GA_Settings();
    public static GA_API API = new GA_API();
}

public class GA_Settings
{
    public bool DelayQuitToSendData = true;
}

public class GA_API
{
    public GA_Design Design = new GA_Design();
}

public class GA_Design
{
    public void NewEvent(string eventName)
    {
        Debug.Log("GA design event: " + eventName);
    }

    public void NewEvent(string eventName, float eventValue)
    {
        Debug.Log("GA design event: " + eventName + " = " + eventValue);
    }
}
