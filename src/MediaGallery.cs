/*
 * Keeps a folder under persistentDataPath as a media gallery and shows it as a grid of photo and
 * video items. Saving writes a full file plus a _THUMB file that share a yyMMddHHmmss prefix.
 * Loading scans for _THUMB files, builds one item per thumbnail, derives each media path from the
 * thumbnail name, and waits on the shared loadingCount until every item's thumbnail coroutine has
 * finished. Multi-selection flags on the items drive the batch save and delete buttons. Phone
 * saves go to NativeShare and are counted in flight until SaveCompleted reports back; deletes
 * remove files and items, then re-lay the table a frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class MediaGallery : MonoBehaviour {
	public string imageFolderPath;
	public GameObject photoContentPrefab;
	public GameObject videoContentPrefab;

	public UIPanel galleryScrollPanel;
	public UITable galleryTable;
	public GameObject colliderContainer;
	
	public bool isMultiSelectionOn = false;
	public GameObject galleryPanel;
	public GameObject fullScreenPanel;
	/// <summary>
	/// Shared with the items: each thumbnail coroutine raises it on start and lowers it when done,
	/// and DoLoadGallery waits for it to reach zero.
	/// </summary>
	public int loadingCount = 0;
	/// <summary>
	/// True only while DoLoadGallery runs.
	/// </summary>
	public bool isLoading = false;
	/// <summary>
	/// Set from mediaList once loading finishes, or by counting _THUMB files in UpdateImageCount.
	/// </summary>
	public int imageCountInGallery = 0;
	public UITexture fullScreenTexture;
	public UITexture frameTextureTemp;

	// Batch Actions Stuff
	public GameObject selectionBtnOn;
	public GameObject selectionBtnOff;
	
	public GameObject deleteBtnOn;
	public GameObject deleteBtnOff;
	
	public GameObject downloadBtnOn;
	public GameObject downloadBtnOff;

	/// <summary>
	/// Ordered newest first after loading, so an index here is what ShowFullScreen and
	/// EnterFullScreen pass to the full-screen view.
	/// </summary>
	public List<MediaGalleryContent> mediaList = new List<MediaGalleryContent>();

	/// <summary>
	/// Native photo or video saves started but not yet reported through SaveCompleted.
	/// </summary>
	private int numCurrentlySaving;
	private bool saveFailed; // a native save reported failure since the save began

	// Use this for initialization
	void Start () {
		isMultiSelectionOn = false;
		
		// The gallery loads only when the panel is assigned, since ReloadGallery activates it.
		if(galleryPanel!=null)
		{
			ReloadGallery();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ShowGallery ()
	{
		galleryPanel.SetActive(true);
		fullScreenPanel.GetComponent<FullScreenView>().HideFullScreen();
		galleryScrollPanel.GetComponent<UIScrollView>().ResetPosition();
		// Called before RefreshGallery so the items' outlines and shake state are restored before
		// the table is laid out again.
		FixRenderBug();
		RefreshGallery();
		// Clears only the gallery flag; the items keep their own flags, which FixRenderBug has
		// just read.
		isMultiSelectionOn = false;
		UpdateSaveAndDeleteButtons();
	}

	public void ReloadGallery ()
	{
		ShowGallery();

		// Destroys the current items before LoadGallery rebuilds them, so a reload never shows
		// duplicates.
		DeleteAll();
		LoadGallery();

		galleryScrollPanel.GetComponent<UIScrollView>().ResetPosition();
		UpdateSaveAndDeleteButtons();
	}
	
	public void ShowFullScreen (int index)
	{
		galleryPanel.SetActive(false);
		// The index is a position in mediaList, so it counts from the newest item.
		fullScreenPanel.GetComponent<FullScreenView>().InstantiateView(index);
	}

	public void TransitionOffFullScreen ()
	{
		fullScreenPanel.GetComponent<FullScreenView>().TransitionOffFullScreen();
	}


	public void SaveImage (string tag, Texture2D texture)
	{
		DirectoryInfo galleryDirectory = new DirectoryInfo(Application.persistentDataPath+"/"+imageFolderPath);
		
		if(!galleryDirectory.Exists)
		{
			Debug.Log("Gallery directory didn't exist. Creating it");
			Directory.CreateDirectory(Application.persistentDataPath+"/"+imageFolderPath);
		}		
		// Second precision, 24-hour clock; the same prefix links the full image to its thumbnail.
		string timeStamp = (System.DateTime.Now.ToString("yyMMddHHmmss"));

		string fileName = Application.persistentDataPath+"/"+imageFolderPath+"/"+timeStamp+"_"+tag+".png";
		File.WriteAllBytes(fileName,texture.EncodeToJPG(100));
		// The loader finds the item through this _THUMB name and gets back to the full file by
		// cutting the last ten characters, "_THUMB.png", and adding ".png".
		string previewName = Application.persistentDataPath+"/"+imageFolderPath+"/"+timeStamp+"_"+tag+"_THUMB.png";

		TextureScale.SaveSmallerVersionOfImage(texture,previewName,3.5f);
	}


	public void SaveLastRecordingToGallery(byte[] thumbnailImage, byte[] fullImage)
	{
		string timeStamp = (System.DateTime.Now.ToString("yyMMddHHmmss"));
		DirectoryInfo galleryDirectory = new DirectoryInfo(Application.persistentDataPath+"/"+imageFolderPath);
		if(!galleryDirectory.Exists)
		{
			Debug.Log("Gallery directory didn't exist. Creating it");
			Directory.CreateDirectory(Application.persistentDataPath+"/"+imageFolderPath);
		}
		// The recording is moved from this cache path into the gallery, not copied.
		string cachePath = Service<VideoService>.I.FindLastRecordingPath();

		Debug.Log("======== cache video path ======= "+cachePath);
		string fileName = Application.persistentDataPath+"/"+imageFolderPath+"/"+timeStamp+"_VIDEO.mp4";
		Debug.Log("======== gallery video path ======= "+fileName);

		// Save thumbnail
		string previewName = Application.persistentDataPath+"/"+imageFolderPath+"/"+timeStamp+"_VIDEO_THUMB.jpg";
		File.WriteAllBytes(previewName,thumbnailImage);

		// Save full
		string fullName = Application.persistentDataPath+"/"+imageFolderPath+"/"+timeStamp+"_VIDEO_FULL.jpg";
		File.WriteAllBytes(fullName,fullImage);

		FileInfo file = new FileInfo(cachePath);
		// If the cached recording is missing, the two images are still written, so the gallery
		// lists an item whose .mp4 does not exist.
		if ( file.Exists == true ) {
			Debug.Log("======== fileInfo Exist ======= ");
			file.MoveTo(fileName);
		} else {
			Debug.Log("======== fileInfo does not Exist ======= ");
		}

	}

	public void LoadGallery ()
	{
		isMultiSelectionOn = false;

		galleryPanel.SetActive(true);
		fullScreenPanel.SetActive(false);
		// Started by name, so StopCoroutine("DoLoadGallery") could stop it.
		StartCoroutine("DoLoadGallery");
	}

	IEnumerator DoLoadGallery ()
	{		
		isLoading = true;

		DirectoryInfo directory = new DirectoryInfo(Application.persistentDataPath+"/"+imageFolderPath);
		
		// Reset before any item starts; LoadImage starts each coroutine, which raises the count
		// right away.
		loadingCount = 0;

		if(directory.Exists) {
			FileInfo[] info = directory.GetFiles();
			// GetFiles order is unspecified (hash order on some file systems), so the names are sorted.
			Array.Sort(info, (x, y) => string.CompareOrdinal(x.Name, y.Name));
			
			foreach(FileInfo f in info)
			{
				// Only thumbnails create items; full images and .mp4 files are reached through the
				// derived paths.
				if(f.Name.Contains("_THUMB"))
				{
					// Any thumbnail whose name contains VIDEO gets the video prefab; anything else
					// is treated as a photo.
					bool isVideo = f.Name.Contains("VIDEO");
					GameObject prefab = isVideo ? videoContentPrefab : photoContentPrefab;
					GameObject tempGalleryContent = Instantiate(prefab);
					tempGalleryContent.name = f.Name;
					tempGalleryContent.transform.parent = galleryTable.transform;
					Vector3 temp = tempGalleryContent.transform.localPosition;
					// Keeps the item in the table's plane whatever local depth re-parenting left
					// it.
					temp.z = 0;
					tempGalleryContent.transform.localPosition = temp;
					tempGalleryContent.GetComponent<UIWidget>().depth = 6;
					MediaGalleryContent tempGalleryContentScript = tempGalleryContent.GetComponent<MediaGalleryContent>();
					
					tempGalleryContentScript.thumbnailPath = f.FullName;

					tempGalleryContentScript.mediaPath = GetFileNameFromThumbnailName(f.FullName, !isVideo);
					if (isVideo)
					{
						// The cast relies on the video prefab carrying a VideoGalleryContent.
						VideoGalleryContent videoContent = tempGalleryContentScript as VideoGalleryContent;
						videoContent.fullScreenPath = GetVideoPreviewNameFromThumbnailName(f.FullName);
					}

					tempGalleryContentScript.LoadImage();

					mediaList.Add(tempGalleryContentScript);
				}
			}
			// Reversing the ascending names shows the newest first; the yyMMddHHmmss prefix makes
			// name order match time order.
			mediaList.Reverse();
		}
		
		// The first layout shows the items while their thumbnails are still loading.
		RefreshGallery();

		while(loadingCount > 0)
		{
			yield return null;			
		}
		
		// After the last thumbnail, one more frame passes, then the table is laid out again, since
		// FetchImageThumbnail changes each item's width and height.
		yield return null;
		RefreshGallery();
		
		Debug.Log("Loading Completed!");
		isLoading = false;
		imageCountInGallery = mediaList.Count;
	}
	
	public void DeleteAll()
	{
		Debug.Log("Deleting Gallery");
		// Removes only the scene objects; no file on disk is touched.
		for(int i=0;i<mediaList.Count;i++)
		{
			Destroy(mediaList[i].gameObject);
		}
		mediaList.Clear();
		// Frees thumbnail textures no longer used by any destroyed item.
		Resources.UnloadUnusedAssets();
	}
	
	public void RefreshGallery()
	{
		galleryTable.Reposition();
		// Resizes the table's collider to its new contents before both colliders are turned off
		// and on again.
		NGUITools.UpdateWidgetCollider(galleryTable.gameObject);
		
		FixColliderDepthBug();
		UpdateSaveAndDeleteButtons();
	}
	
	public void FixColliderDepthBug () 
	{
		galleryTable.GetComponent<BoxCollider>().enabled = false;
		colliderContainer.GetComponent<BoxCollider>().enabled = false;
		
		galleryTable.GetComponent<BoxCollider>().enabled = true;
		colliderContainer.GetComponent<BoxCollider>().enabled = true;		
	}
	
	public void FixRenderBug()
	{
		// Every item is deactivated and reactivated around its outline update.
		for(int i=0;i<this.mediaList.Count;i++)
		{
			MediaGalleryContent temp = this.mediaList[i];
			temp.gameObject.SetActive(false);
			temp.SetSelectionOutline();
			temp.gameObject.SetActive(true);

			// The item's StartMultiSelection clears isSelected, so any earlier selection is lost
			// here.
			if(temp.isMultiSelectionOn)
			{
				temp.StartMultiSelection();
				Debug.Log("Start MultiSelection");
			}
		}
	}

	public void StartMultiSelection ()
	{
		this.isMultiSelectionOn = true;
		
		// Each item clears its own selection, so the batch buttons end up off until something is
		// picked.
		for(int i=0;i<this.mediaList.Count;i++)
		{
			this.mediaList[i].StartMultiSelection();
		}
		UpdateSaveAndDeleteButtons();
		RefreshGallery();
	}
	
	public void StopMultiSelection ()
	{
		this.isMultiSelectionOn = false;

		for(int i=0;i<this.mediaList.Count;i++)
		{
			this.mediaList[i].StopMultiSelection();			
		}
		UpdateSaveAndDeleteButtons();
		RefreshGallery();
	}
	
	public void DeleteSingleImage (MediaGalleryContent image)
	{
		StartCoroutine(DoDeleteSingleImage(image));
	}
	
	public void DeleteImages ()
	{
		MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.DeletePhoto);
	}
	
	public void DeleteImagesConfirmed()
	{
		// Collects only active child items, then acts only on those with isSelected set.
		StartCoroutine(DoDeleteImages(this.GetComponentsInChildren<MediaGalleryContent>()));
	}
	
	IEnumerator DoDeleteImages (MediaGalleryContent[] images)
	{
		Debug.Log("deleting: "+images.Length);

			foreach(MediaGalleryContent image in images)
			{
				if(image.isSelected)
				{
					// Removed from mediaList first, since DeleteImage destroys the item's object.
					mediaList.Remove(image);
					image.DeleteImage();
				}
			}
			
			// Waits a frame because Destroy takes effect at the end of the frame; the relayout
			// after it no longer counts the removed items.
			yield return null;					

			
			galleryScrollPanel.GetComponent<UIScrollView>().ResetPosition();
			RefreshGallery();
			
			FixRenderBug();
		
			MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.DeleteFinished,true);
	}

	public void DeleteImagesAndTurnOff()
	{
		// Includes inactive items; destroys objects only, leaving files on disk.
		var images = this.GetComponentsInChildren<MediaGalleryContent>(true);

		foreach(MediaGalleryContent image in images)
		{
			mediaList.Remove(image);
			GameObject.Destroy(image.gameObject);		
		}
		
		Resources.UnloadUnusedAssets();
		
		Debug.Log("Done deleting");
	}
	
	IEnumerator DoDeleteSingleImage (MediaGalleryContent image)
	{
		mediaList.Remove(image);

		// Paths are read before Destroy so the files can still be deleted.
		String imagePath = image.mediaPath;
		String imageThumbnailPath = image.thumbnailPath;

		Destroy(image.gameObject);
		
		if(File.Exists(imagePath))
		{
			File.Delete(imagePath);
			Debug.Log("Deleted!"+imagePath);
		}
		else
		{
			Debug.Log("Not Exists!"+imagePath);			
		}		
		
		if(File.Exists(imageThumbnailPath))
		{
			File.Delete(imageThumbnailPath);
			Debug.Log("Not Exists!"+imageThumbnailPath);
		}	
		
		// Waits one frame so the destroyed item is gone before the table is repositioned and the
		// full-screen view moves on.
		yield return null;
	
		RefreshGallery();	
		fullScreenPanel.GetComponent<FullScreenView>().AfterDeleteCurrent();
		
		MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.DeleteFinished,true);
	}

	/// <summary>
	/// Cuts ten characters, the length of "_THUMB.png" and "_THUMB.jpg". For X_VIDEO_THUMB.jpg,
	/// with isPhoto false, the result is X_VIDEO.mp4; for X_tag_THUMB.png it is X_tag.png.
	/// </summary>
	public string GetFileNameFromThumbnailName(string input, bool isPhoto) {
		string response = input.Substring(0, input.Length - 10);
		response += isPhoto ? ".png" : ".mp4";
		return response;
	}

	public string GetVideoPreviewNameFromThumbnailName(string input) {
		// Replaces every THUMB in the whole path: X_VIDEO_THUMB.jpg becomes X_VIDEO_FULL.jpg.
		return input.Replace("THUMB", "FULL");
	}

	public void SaveImageToPhone ()
	{
		MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.Saving);
		// Passes every active child item; DoSaveImages skips the unselected ones.
		StartCoroutine(DoSaveImages(GetComponentsInChildren<MediaGalleryContent>()));
	}
	
	public void SaveSingleImageToPhone (MediaGalleryContent imageToSave)
	{
		MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.Saving);
		// The runtime type picks the path: videos go straight to the native saver, photos are
		// loaded into a texture first.
		if (imageToSave as VideoGalleryContent != null) {
			StartCoroutine(DoSaveSingleVideo(imageToSave.mediaPath));
		} else {
			StartCoroutine(DoSaveSingleImage(imageToSave));
		}
	}

	IEnumerator DoSaveImages (MediaGalleryContent[] imagesToSave)
	{
		Debug.Log("deleting: "+imagesToSave.Length);
		// allGood tracks files missing on disk; saveFailed tracks failures reported by the native
		// saver. Either one ends with the error popup.
		bool allGood = true;
		saveFailed = false;
		float timeStamp = Time.timeSinceLevelLoad;
		foreach(MediaGalleryContent image in imagesToSave)
		{
			if(image.isSelected)
			{

				String imagePath = image.mediaPath;
				if(File.Exists(imagePath)) {
					if (image as VideoGalleryContent != null) {
						WriteVideoToDisk(imagePath);
					} else {
						Texture2D textureToSave = null;
						WWW www = new WWW("file://"+imagePath);
						yield return www;
						textureToSave = www.texture;
						WriteToDisk(textureToSave, imagePath);
						// The save has encoded the pixels, so the request and texture go unless shown.
						www.Dispose();
						if(fullScreenTexture.mainTexture != textureToSave) Destroy(textureToSave);
					}
					// At most about four native saves are allowed in flight at once.
					// numCurrentlySaving falls when SaveCompleted reports, success or failure.
					while (numCurrentlySaving > 3) {
						yield return null;
					}
					Debug.Log("Saved!"+imagePath);	
				} else {
					// A missing file marks the batch as failed, but the other selected items are
					// still saved.
					allGood = false;
					Debug.Log("Not Exists!"+imagePath);	
				}
			}
		}
		
		yield return null;		
		float deltaTime = Time.timeSinceLevelLoad - timeStamp;
		if(!allGood || saveFailed)
		{
			MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.SaveError);
		}
		else
		{
			// Keeps the Saving popup up at least half a second; a batch done in 0.2 s waits
			// another 0.3 s.
			if(deltaTime<0.5f)
			{
				yield return new WaitForSeconds(Mathf.Abs(0.5f-deltaTime)) ;
			}
			MySingleton<GUIController>.instance.popupGUIControler.TransitionOff();
			MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.SaveFinished,true);
		}
		
	}
	IEnumerator DoSaveSingleImage (MediaGalleryContent image)
	{
		String imagePath = image.mediaPath;
		if(File.Exists(imagePath))
		{
			WWW www = new WWW("file://"+imagePath);
			yield return www;
			Debug.LogWarning("Loaded: "+imagePath);
			// Reset just before the save so the check below sees only a failure reported by this
			// call.
			saveFailed = false;
			WriteToDisk(www.texture, imagePath);					
			
			if(!saveFailed)
			{
				MySingleton<GUIController>.instance.popupGUIControler.TransitionOff();
				MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.SaveFinished,true);
			}
		}
		else
		{
			Debug.Log("Not Exists!"+imagePath);	
			MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.SaveError);
		}
	}

	IEnumerator DoSaveSingleVideo (string videoPath) {
		MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.Saving);
		if (File.Exists(videoPath)) {
			saveFailed = false;
			WriteVideoToDisk(videoPath);
			// Gives the native saver 1.5 seconds to report through SaveCompleted before saveFailed
			// is read.
			yield return new WaitForSeconds(1.5f);
			if (!saveFailed) {
				MySingleton<GUIController>.instance.popupGUIControler.TransitionOff();
				MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.SaveFinished,true);
			}
		}
		else
		{
			Debug.Log("Not Exists!"+videoPath);	
			MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.SaveError);
		}
		yield return null;
	}

	/// <summary>
	/// Returns null if the localized frame resource is missing; otherwise a copy of it, so the
	/// loaded asset is left as is.
	/// </summary>
	public Texture2D SizedPhotoFrame(int frameWidth) {
		string frameName = "SaveImageFrames/"+LorreVexLocalization.Localize("save-photo-frame");
		Debug.Log("Loading frame name: " + frameName+".png");
		var photoFrameResource = Resources.Load<Texture2D>(frameName);
		Texture2D photoFrame = photoFrameResource == null ? null : new Texture2D(photoFrameResource.width, photoFrameResource.height);
		if(photoFrameResource == null)
		{
			Debug.LogWarning("!!!COULDN'T FIND THE PHOTOFRAME!!!");
		}
		else
		{
			photoFrame.SetPixels(photoFrameResource.GetPixels());
			// Only the height is scaled by the camera ratio, while the width is set to frameWidth:
			// a 1000-pixel-tall frame at ratio 0.75 becomes 750.
			int newHeight = Mathf.FloorToInt(photoFrame.height * MySingleton<MasterController>.instance.cameraController.ratio);
			TextureScale.Bilinear(photoFrame, frameWidth, newHeight, null);
			frameTextureTemp.mainTexture = photoFrame;
		}
		photoFrameResource = null;
		return photoFrame;
	}

	public void WriteVideoToDisk(string moviePath) {
		// Raised before the native call so that the decrement in SaveCompleted is balanced.
		numCurrentlySaving++;
		BelteMex.NativeShare.SaveVideo(moviePath, SaveCompleted);
		Debug.Log("Saved movie!"+moviePath);
	}

	public void WriteToDisk(Texture2D textureToSave, string imagePath)
	{
		// The full-screen texture is replaced only if it already shows one.
		if(fullScreenTexture.mainTexture!=null)
		{
			fullScreenTexture.mainTexture = textureToSave;
			Debug.LogWarning("Load Successed: "+imagePath);	
		}
		
		numCurrentlySaving++;
		BelteMex.NativeShare.SavePhoto(textureToSave, SaveCompleted);
		Debug.Log("Saved!"+imagePath);	
		
	}

	private void ForceGalleryRefresh(string filename) {
		AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		// The intent asks the media scanner to index the file at the URI parsed from filename.
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", filename);

		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", new object[] {"android.intent.action.MEDIA_SCANNER_SCAN_FILE", uriObject} );

		unityActivity.Call("sendBroadcast",intentObject);
	}

	public void ApplyFrameAndWriteToDisk(Texture2D textureToSave, Texture2D photoFrame,string imagePath)
	{
		if(photoFrame == null)
		{
			Debug.LogWarning("!!!COULDN'T FIND THE PHOTOFRAME!!!");
		}
		else
		{
			Color[] framePixels = photoFrame.GetPixels();
			Debug.Log
				("textureToSave size: "+textureToSave.width+" x "+textureToSave.height+
				 " photoFrame: "+photoFrame.width+" x "+photoFrame.height+" Colors: "+framePixels.Length);
			// Overwrites the bottom-left frame-sized block of the photo with the frame's pixels,
			// alpha included, so the frame must fit inside the texture.
			textureToSave.SetPixels(0,0,photoFrame.width,photoFrame.height, framePixels);
			textureToSave.Apply();	

			// Rewrites the file at imagePath with the framed image; if there is no frame, the file
			// is left unchanged and still copied below.
			var bytes = textureToSave.EncodeToPNG ();

			File.WriteAllBytes (imagePath, bytes);	
		}
		
		if(fullScreenTexture.mainTexture!=null)
		{
			fullScreenTexture.mainTexture = textureToSave;
			Debug.LogWarning("Load Successed: "+imagePath);	
		}
		
		// A 24-hour clock, as elsewhere, so a morning and an evening save get different names;
		// File.Copy throws on an existing name, because it does not overwrite.
		string timeStamp = (System.DateTime.Now.ToString("yyMMddHHmmss"));
		string newPathFolder = "/sdcard/media/images/";
		string newPath = newPathFolder+"LEGO_"+timeStamp+".png";
		
		if(!Directory.Exists(newPathFolder))
		{
			Directory.CreateDirectory(newPathFolder);
		}
		
		if(!File.Exists (imagePath) )
		{
			Debug.LogWarning("Can't find file at path: "+imagePath);
		}
		else
		{
			Debug.Log("file exists. Copying: "+imagePath+"\nTo: "+newPath);
		}
		
		File.Copy(imagePath, newPath);
		
		if(!File.Exists(newPath))
		{
			Debug.LogWarning("Can't find Copied file at path: "+newPath);			
		}
		else
		{
			Debug.Log("Copied file exists: "+newPath);	
		}

		// Hands the public copy to the Android gallery under a title with the same timestamp.
		EtceteraAndroid.saveImageToGallery(newPath, "LEGO_ScreenShot_"+timeStamp);
		Debug.Log("Saved!"+imagePath);	

	}
	
	public void SaveCompleted(bool completed)
	{
		// Every reported save, failed or not, frees a slot in the counter used by DoSaveImages.
		numCurrentlySaving --;
		if (!completed) {	
			saveFailed = true;
			// Sets the flag read by DoSaveImages, DoSaveSingleImage and DoSaveSingleVideo, and
			// shows the error popup at once.
			MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.SaveError);
		}

	}
	
	public void UpdateImageCount()
	{
		DirectoryInfo galleryDirectory = new DirectoryInfo(Application.persistentDataPath+"/"+imageFolderPath);
		imageCountInGallery = 0;

		
		if(galleryDirectory.Exists) {
			FileInfo[] info = galleryDirectory.GetFiles();
			
			foreach(FileInfo f in info)
			{
				// Uses the same _THUMB rule as DoLoadGallery, so the count matches the items a
				// load would build, without creating any.
				if(f.Name.Contains("_THUMB"))
				{
					imageCountInGallery ++;
				}
			}
		}
	}

	public void UpdateSaveAndDeleteButtons()
	{
		bool isSelected = false;
		// Looks only at active child items and stops at the first selected one.
		foreach(MediaGalleryContent image in this.GetComponentsInChildren<MediaGalleryContent>())
		{
			if(image.isSelected)
			{
				isSelected = true;
				break;
			}
		}
		
		// Batch save and delete turn on only while multi-selection is on and at least one item is
		// selected.
		bool shouldBatchActionButtonsBeOn = isSelected && isMultiSelectionOn;
		
		
		// Each On/Off pair is set to opposite states, so exactly one button of each pair is shown.
		selectionBtnOn.SetActive(isMultiSelectionOn);
		downloadBtnOn.SetActive(shouldBatchActionButtonsBeOn);
		deleteBtnOn.SetActive(shouldBatchActionButtonsBeOn);
		selectionBtnOff.SetActive(!isMultiSelectionOn);
		downloadBtnOff.SetActive(!shouldBatchActionButtonsBeOn);
		deleteBtnOff.SetActive(!shouldBatchActionButtonsBeOn);
	}
}
