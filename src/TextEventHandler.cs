/*
 * Registers itself with the Vuforia TextRecoBehaviour on the same object and receives word
 * detections. While isPlayingIntro is false, each detected word in the fixed list logs the same
 * debug message. Any other word, and the word-lost and initialized callbacks, do nothing.
 */
using UnityEngine;
using Vuforia;

public class TextEventHandler : MonoBehaviour, ITextRecoEventHandler
{
	public bool isPlayingIntro;

	void Start ()
	{
		InitHandler();
	}

	public void InitHandler()
	{
		// If the component is missing, no handler is registered and no word callbacks arrive.
		TextRecoBehaviour tb = GetComponent<TextRecoBehaviour>();
		if (tb) {
            tb.RegisterTextRecoEventHandler(this);
        }
	}

    #region ITextRecoEventHandler Implementation

    /// <summary>
    /// This method is called after the Text Reco is initialized
    /// </summary>
	public void OnInitialized()
	{
	}

	public void OnWordDetected(WordResult wordResult)
	{
		if (!isPlayingIntro) {
			// The comparison is exact and case-sensitive, so the words must match the listed
			// spelling and case.
			if (wordResult.Word.StringValue == "ORVIK") {
				Debug.Log ("VISA!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			} else if (wordResult.Word.StringValue == "TALZEN") {
				Debug.Log ("VISA!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			} else if (wordResult.Word.StringValue == "Pemrick") {
				Debug.Log ("VISA!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			} else if (wordResult.Word.StringValue == "BRASKO") {
				Debug.Log ("VISA!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			} else if (wordResult.Word.StringValue == "QUENDIL") {
				Debug.Log ("VISA!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			} else if (wordResult.Word.StringValue == "MOREVO") {
				Debug.Log ("VISA!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			} else if (wordResult.Word.StringValue == "FALDRIN") {
				Debug.Log ("VISA!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			} else if (wordResult.Word.StringValue == "JOSTAR") {
				Debug.Log ("VISA!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			}
		}
	}

	public void OnWordLost (Word word)
	{
	}
    #endregion
}
