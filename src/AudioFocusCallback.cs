/*
 * Sets the global listener volume from a numeric string; text that does not parse is ignored.
 */
using UnityEngine;

public class AudioFocusCallback : MonoBehaviour 
{
    public void SetGlobalVolume(string message)
    {
        Debug.Log("AudioFocusCallback.SetGlobalVolume: " + message);
        float volume = 0;
        if (float.TryParse(message, out volume))
        {
            AudioListener.volume = volume;    
            // A stored isSoundOn of 0 or less overrides the parsed volume with silence.
            if (PlayerPrefs.GetInt("isSoundOn", 1) <= 0)
                AudioListener.volume = 0;
        }
    }
}
