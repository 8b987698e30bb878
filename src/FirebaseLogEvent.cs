/*
 * Sends a named event to Firebase Analytics and echoes it to the Unity console, with overloads
 * that fold an int or string into the event name.
 */
using UnityEngine;

public class FirebaseLogEvent
{
    public static void CallFirebaseLogEvent(string eventName)
    {
        Debug.Log(eventName);
        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName);
    }

    public static void CallFirebaseLogEvent(string eventName, int value)
    {
        Debug.Log(eventName + value.ToString());
        // The int is appended with no separator, so ("level", 5) sends level5.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName + value.ToString());
    }

    public static void CallFirebaseLogEvent(string eventName, string value)
    {
        Debug.Log(eventName + value);
        // The console line joins the two strings directly, but the event joins them with an
        // underscore, so ("mode", "rotate") logs moderotate and sends mode_rotate.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName + "_" + value);
    }
}
