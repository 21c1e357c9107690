/*
 * When a press lasting longer than maxTime seconds is released, a native review prompt opens with
 * localized text. For example, pressed at 10 s and released at 12.5 s shows it.
 */
using UnityEngine;

public class AppRatingButton : MonoBehaviour
{
    private float pressTime;
    public bool pressed;
    float maxTime = 2;
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            pressTime = Time.time;
            pressed = true;
        }
        else
        {
            if (Time.time > pressTime + maxTime)
            {
                DisplayNativeRating();
            }
            pressed = false;
        }
    }

    void DisplayNativeRating()
    {
        // Newlines in the localized title become spaces.
        string title = LorreVexLocalization.Localize("app-rating-native-1").Replace("\n", " ");
        string msg = LorreVexLocalization.Localize("app-rating-native-2");

        EtceteraAndroid.askForReviewNow(title, msg, false);
    }
}
