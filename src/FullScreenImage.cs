/*
 * Displays one gallery item full screen. LoadMedia shows a play button for .mp4 items and starts a
 * coroutine that waits for the poster image file, loads it as the texture and sizes it to its
 * aspect ratio. PlayRecording lowers a curtain animation, starts full-screen playback of the
 * stored movie path, then raises the curtain again.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class FullScreenImage : MonoBehaviour 
{
	public Animator movieCurtain;
	public UITexture fullScreenTexture;

	public string imagePath;
	public string moviePath;
	public Transform videoPlayButton;
	
	public void LoadMedia(MediaGalleryContent content)
	{
		string mediaPath = content.mediaPath;

		// The suffix check is case-sensitive, and items that are not videos leave any earlier
		// moviePath in place.
		if(mediaPath.Length > 4 && mediaPath.Substring(mediaPath.Length-4) == ".mp4")
		{
			videoPlayButton.gameObject.SetActive(true);
			moviePath = mediaPath;
		}
		else
		{
			videoPlayButton.gameObject.SetActive(false);
		}

		imagePath = content.GetFullPosterPath();

		// Restarting by name cancels a load still running for an earlier item.
		StopCoroutine("FetchImageThumbnail");
		StartCoroutine("FetchImageThumbnail");
	}


	private IEnumerator FetchImageThumbnail()
	{
		// Polls once per frame until the poster file exists on disk.
		while(!File.Exists(imagePath))
		{
			yield return null;
		}
		Debug.LogWarning("trying to load file at path: " + imagePath);
		WWW www = new WWW("file://" + imagePath);
		yield return www;

		if(fullScreenTexture != null) 
		{
			if(fullScreenTexture.mainTexture != null)
			{
				// Destroys the previous texture before replacing it so it does not stay in memory.
				DestroyImmediate(fullScreenTexture.mainTexture, false);
			}
			fullScreenTexture.mainTexture = www.texture;
			fullScreenTexture.aspectRatio = (float)www.texture.width / www.texture.height;
			// Height follows width, so a 1000-wide texture at aspect 1.6 gets height 625.
			fullScreenTexture.height = Mathf.FloorToInt(fullScreenTexture.width / fullScreenTexture.aspectRatio);
		}
		www.Dispose();

		gameObject.GetComponent<UIPanel>().alpha = 1;
		fullScreenTexture.alpha = 1;

		yield return new WaitForEndOfFrame();

		Resources.UnloadUnusedAssets();
	}

	public void UnloadPicAndHide()
	{
		gameObject.GetComponent<UIPanel>().alpha = 0;
		fullScreenTexture.alpha = 0;
		fullScreenTexture.mainTexture = null;
		Resources.UnloadUnusedAssets();
	}

	public void PlayRecording()
	{
		StartCoroutine(LowerCurtainAndPlayVideo());
	}


	public IEnumerator LowerCurtainAndPlayVideo()
	{
		movieCurtain.SetBool("ShouldShowCurtain", true);
		yield return new WaitForSeconds(.7f);
		Service<VideoService>.I.PlayFullScreenVideo(moviePath);
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(.25f);
		movieCurtain.SetBool("ShouldShowCurtain", false);
		NativeAlert.SetImmersiveMode();
	}

}
