/*
 * Android helpers that look up the current Unity player activity and either pass it with a header
 * and message to a Java alert class or ask it to enter immersive mode.
 */
using UnityEngine;

public static class NativeAlert
{
	private static readonly AndroidJavaClass JavaClass = new AndroidJavaClass("com.cymenex.alert.NativeAlert");

    public static void ShowInescapableAlert(string header, string message) {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // The application context is fetched only to log its package name; the alert call uses the
        // activity itself.
        var ctx = activity.Call<AndroidJavaObject>("getApplicationContext");
        if(ctx != null) {
            Debug.Log("context is fine: " + ctx.Call<string>("getPackageName"));
        }
        JavaClass.CallStatic("ShowInescapableAlert", activity, header, message);
    }

    public static void SetImmersiveMode () {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call( "setImmersiveMode");

    }
}
