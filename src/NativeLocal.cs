/*
 * Reads the device locale string from an Android Java helper, logs it, and returns it unchanged.
 */
using UnityEngine;

public static class NativeLocal
{
    private static readonly AndroidJavaClass JavaClass = new AndroidJavaClass("com.cymenex.locale.NativeLocale");

    public static string GetLocale()
    {
        string locale = JavaClass.CallStatic<string> ("GetLocale");
        Debug.Log ("REGION!!!: " + locale);
        return locale;
    }
}
