/*
 * One gallery item, a photo or video tile, that loads its thumbnail, shows selection state and
 * deletes its own files. Each item finds the MediaGallery when it wakes and shares that gallery's
 * loadingCount: the count rises when a thumbnail load starts and falls when it ends or is
 * replaced. Clicks either toggle selection, which makes the gallery update its batch buttons, or
 * open the full-screen view at the item's index in mediaList. Subclasses supply the poster path
 * and may override clicking, full-screen entry, thumbnail loading and deletion.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public abstract class MediaGalleryContent : MonoBehaviour {

	public string mediaPath;
	public string thumbnailPath;
	public UITexture thumbnailTexture;
	public MediaGallery mediaGallery;

	public bool isMultiSelectionOn;
	public bool isSelected;

	public GameObject selectedOutline;
	public GameObject unselectedOutline;

	private IEnumerator ThumbnailLoadCo;

	public abstract string GetFullPosterPath();

	void Awake () {
		// Takes the first active MediaGallery found in the scene; loadingCount and the full-screen
		// calls depend on it.
		mediaGallery = FindObjectOfType<MediaGallery>();
	}

	// Use this for initialization
	void Start () {
		isMultiSelectionOn = false;
		isSelected = false;
		SetSelectionOutline();
	}

	void OnEnabled () {
		if(this.isMultiSelectionOn)
		{
			StartMultiSelection();
		}
		else
		{
			StopMultiSelection();
		}
	}

	public void LoadImage()
	{
		// Stops any earlier load, so only one coroutine changes loadingCount for this item. A
		// stopped load never runs its decrement, so it is done here; a finished load has cleared
		// ThumbnailLoadCo.
		if (ThumbnailLoadCo != null) {
			StopCoroutine(ThumbnailLoadCo);
			mediaGallery.loadingCount --;
		}
		ThumbnailLoadCo = FetchImageThumbnail();
		StartCoroutine(ThumbnailLoadCo);
	}

	public void DeleteSelf()
	{
	    mediaGallery.DeleteSingleImage(this);
	}

	public void StartMultiSelection() 
	{
		isMultiSelectionOn = true;
		
		Animator photoBackgroundAnimator = GetComponent<Animator>();
		
		photoBackgroundAnimator.SetBool("Shaking",true);
		// Starts the shake at a random point in the clip, so the tiles do not move in step.
		photoBackgroundAnimator.Play("MultiSelectionShake", -1, Random.Range(0f,1f));
		
		// Entering multi-selection always starts with the item unselected.
		isSelected = false;
		SetSelectionOutline();
	}
	
	public void StopMultiSelection()
	{
		isMultiSelectionOn = false;
		
		Animator photoBackgroundAnimator = GetComponent<Animator>();
		
		photoBackgroundAnimator.SetBool("Shaking",false);
		
		isSelected = false;
		SetSelectionOutline();
	}
	
	public void SetSelectionOutline()
	{
		if(isMultiSelectionOn)
		{
			if(isSelected)
			{
				selectedOutline.SetActive(true);
				unselectedOutline.SetActive(false);
			}
			else
			{
				selectedOutline.SetActive(false);
				unselectedOutline.SetActive(true);
			}
		}
		else
		{
			selectedOutline.SetActive(false);
			unselectedOutline.SetActive(false);
		}
	}
	
	
	public virtual void GotClicked()
	{
		Debug.Log(gameObject.name+" Got Clicked!");
		if(isMultiSelectionOn)
		{
			HandleMultiSelection();
		}
		else
		{

			MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.GalleryGoFullScreen,true);
			EnterFullScreen();
		}
	}
	
	protected void HandleMultiSelection()
	{
		MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.GalleryContentSelect,true);

		// Toggles selection; each branch also refreshes the outline and the gallery's buttons.
		if(isSelected==false)
		{
			SelectImage();
		}
		else if (isSelected)
		{
			UnselectImage();
		}
	}
	
	public virtual void EnterFullScreen ()
	{
		// IndexOf returns -1 when the item is not in mediaList.
		mediaGallery.ShowFullScreen(mediaGallery.mediaList.IndexOf(this));
		Debug.Log(gameObject.name+" Enter Full Screen Mode");
	}

	public void SelectImage()
	{
		this.isSelected = true;
		Animator photoBackgroundAnimator = GetComponent<Animator>();
		
		// A selected item stops shaking, and UnselectImage starts it again.
		photoBackgroundAnimator.SetBool("Shaking",false);
		SetSelectionOutline();
		Debug.Log(gameObject.name+" Got Selected!");

		MySingleton<GUIController>.instance.mediaGallery.UpdateSaveAndDeleteButtons();
	}
	
	public void UnselectImage()
	{
		this.isSelected = false;
		Animator photoBackgroundAnimator = GetComponent<Animator>();
		
		photoBackgroundAnimator.SetBool("Shaking",true);
		SetSelectionOutline();
		Debug.Log(gameObject.name+" Got Unselected!");

		MySingleton<GUIController>.instance.mediaGallery.UpdateSaveAndDeleteButtons();
	}
	
	protected virtual IEnumerator FetchImageThumbnail()
	{
		mediaGallery.loadingCount ++;

		// Polls once a frame until the thumbnail exists on disk, so loadingCount stays raised
		// while it waits.
		while(!File.Exists(thumbnailPath))
		{
			yield return null;
		}

		WWW www = new WWW("file://"+thumbnailPath);
		yield return www;
		// The thumbnail is applied only when a texture is already set on the widget.
		if(thumbnailTexture.mainTexture!=null)
		{
			thumbnailTexture.mainTexture = www.texture;
			thumbnailTexture.gameObject.SetActive(true);
			
			float aspectRatio = (float)www.texture.width/www.texture.height;
			
			int thumbnailBoxWidthHeight = thumbnailTexture.width;
			
			// Wide images keep the box height and grow in width: 400x300 in a 100 box gives 100
			// high and 133 wide. Tall ones keep the width: 300x400 gives 100 wide and 133 high.
			if(aspectRatio>=1)
			{
				thumbnailTexture.height = thumbnailBoxWidthHeight;
				thumbnailTexture.width = Mathf.FloorToInt(thumbnailTexture.height * aspectRatio);
			}
			else
			{
				thumbnailTexture.height = Mathf.FloorToInt(thumbnailTexture.width/aspectRatio);
			}
		}
		www.Dispose();
		mediaGallery.loadingCount --;
		// Clearing this tells LoadImage the count was already lowered, so it is not lowered twice.
		ThumbnailLoadCo = null;
		
	}	

	/// <summary>
	/// Deletes both files and destroys the item; removing it from mediaList is the caller's job, as
	/// DoDeleteImages does first.
	/// </summary>
	public virtual void DeleteImage ()
	{
		if(File.Exists(mediaPath))
		{
			File.Delete(mediaPath);
			Debug.Log("Deleted!"+mediaPath);
		}
		else
		{
			Debug.Log("Not Exists!"+mediaPath);			
		}
		
		if(File.Exists(thumbnailPath))
		{
			File.Delete(thumbnailPath);
		}
		else
		{
			Debug.Log("Not Exists!"+thumbnailPath);			
		}

		Destroy(gameObject);
	}
}
