/*
 * Captures the screen area under a camera mask into a texture and saves it to the media gallery,
 * as it is for portrait or turned a quarter turn for landscape. GetRatio, run from Start, sizes
 * the capture rectangle and both textures against a 2048-pixel-tall reference layout, so TakePhoto
 * relies on it having run. The rotation runs on a worker thread while a coroutine polls each
 * frame. Texture calls then happen back on the main thread.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Threading;

public class CameraController : MonoBehaviour 
{

	private Texture2D _photoTexturePortrait;
	private Texture2D _photoTextureLandscape;
	private string _landscapePhotoName;

	public GameObject target;
	public UITexture cameraMask;
	
	public float ratio;
	public int startX;
	public int startY;
	public int width;
	public int height;

	private void Awake()
	{

	}

	private void Start()
	{
		GetRatio();
	}

	public void TakePhoto(string name, bool isPortraitMode = true, FlashEffect flash = null) 
	{
		
		// Reads from the currently active render target, starting at startX/startY, into the
		// portrait texture that every photo reuses.
		_photoTexturePortrait.ReadPixels(new Rect(startX, startY, _photoTexturePortrait.width, _photoTexturePortrait.height),0, 0, true);


		Texture2D photoTexture = _photoTexturePortrait;
		if (isPortraitMode) {
			photoTexture.Apply();
			MySingleton<GUIController>.instance.mediaGallery.SaveImage(name, photoTexture);	
		} else {
			_landscapePhotoName = name;
			StartCoroutine(PortraitToLandscape(_photoTexturePortrait, _photoTextureLandscape, flash));
		}

	}

	public IEnumerator PortraitToLandscape(Texture2D portraitTex, Texture2D landscapeTex, FlashEffect flash = null) {
		// Read now: a later landscape photo sets the field again while this one still waits.
		string photoName = _landscapePhotoName;
		Color32[] input = portraitTex.GetPixels32();
		Color32[] output = new Color32[input.Length];
		int portraitWidth = portraitTex.width;
		int portraitHeight = portraitTex.height;
		bool finishedRotating = false;
		Thread thread = new Thread(() => {
				// Pixel (x, y) goes to index x * portraitHeight + (portraitHeight - 1 - y). For a
				// 3x2 portrait, i = 0 lands at 1 and i = 5 lands at 4.
				for (int i = 0; i < input.Length; i++)
				{        
					int thisX = (i % portraitWidth);
					int thisY = (i / portraitWidth);
					int invertY = portraitHeight - 1 - thisY;
					int newPosInArray = thisX * portraitHeight + invertY;                
					output[newPosInArray] = input[i];
				}

				finishedRotating = true;
			});
		thread.Start();
		// Saving also waits until any flash effect has deactivated.
		while (!finishedRotating || flash != null && flash.gameObject.activeSelf) {
			yield return null;
		}
		thread.Join();
		landscapeTex.SetPixels32(output);
		landscapeTex.Apply();
		MySingleton<GUIController>.instance.mediaGallery.SaveImage(photoName ?? name, landscapeTex);
	}

	public void GetRatio()
	{
		Debug.Log("ScreenHeight: " + Screen.height);
		// Example: a 1024-pixel-tall screen gives a ratio of 0.5, so a mask 1536 wide yields a
		// capture 768 pixels wide, centred by startX.
		ratio = Screen.height / 2048f;
		width = Mathf.FloorToInt(ratio * cameraMask.width);
		height = Mathf.FloorToInt(ratio * cameraMask.height);
		startX = Mathf.FloorToInt((Screen.width - width) / 2);
		startY = Mathf.FloorToInt(((2048 - cameraMask.height) / 2 + cameraMask.transform.localPosition.y) * ratio);
		_photoTexturePortrait = new Texture2D(width, height, TextureFormat.RGB24, false);
		_photoTextureLandscape = new Texture2D(height, width, TextureFormat.RGB24, false);
	}
}
