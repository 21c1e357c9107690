/*
 * Shows gallery media full screen as a swipeable strip of three FullScreenImage slots under
 * movingHolder. The current slot sits at x 0, prevImage at -imageDistance holding the following
 * list item, and nextImage at +imageDistance holding the preceding one. OnDrag moves the holder
 * with the finger, and on release AutoAnimate picks a direction, rotates the slot references and
 * shifts the holder by one slot so nothing jumps, then tweens it back to 0. When the tween
 * finishes, LoadAfterAnimate refills the one slot that went stale, as chosen by nextToLoad.
 * Indices wrap around both ends of mediaGallery.mediaList.
 */
using UnityEngine;


public class FullScreenView : MonoBehaviour {

	public MediaGallery mediaGallery;
	public FullScreenImage prevImage;
	public FullScreenImage currentImage;
	public FullScreenImage nextImage;

	public Transform movingHolder;

	iTween.EaseType easeType = iTween.EaseType.easeOutSine; 

	public float originX;
	/// <summary>
	/// -1 means no drag is tracked; otherwise it holds the index of the finger that started the
	/// drag.
	/// </summary>
	int dragFingerIndex = -1;

	public float screenScale;
	public float screenFixedWidth;
	public float imageDistance;

	/// <summary>
	/// Tells LoadAfterAnimate which slot to refill: -1 for prevImage, 0 for none, 1 for nextImage.
	/// </summary>
	public int nextToLoad;

	public Animator movieCurtain;

	/// <summary>
	/// True from the start of an AutoAnimate tween until LoadAfterAnimate runs.
	/// </summary>
	bool isAnimating;

	public int currentIndex;


	// Use this for initialization
	void Start () {
		imageDistance = 1584;

		// Maps the screen height to 2048 virtual units, so a 1080x1920 screen gives a scale of
		// 0.9375 and a fixed width of 1152.
		screenScale = (float)Screen.height / 2048;
		screenFixedWidth = (float)Screen.width / screenScale;

		ResetPos();
	}
	
	public void InstantiateView(int index)
	{
		gameObject.SetActive(true);

		MySingleton<GUIController>.instance.galleryGUIController.ResetHeaderFooterPositions();

		currentIndex = index;

		Debug.Log("Current index is: " + index);


		LoadAll();
	}

	public void HideFullScreen()
	{
		prevImage.UnloadPicAndHide();
		nextImage.UnloadPicAndHide();
		currentImage.UnloadPicAndHide();
		gameObject.SetActive(false);
	}

	public void TransitionOffFullScreen()
	{
		// Unlike HideFullScreen, this keeps the current image visible and the view active.
		prevImage.UnloadPicAndHide();
		nextImage.UnloadPicAndHide();
	}

	void OnDrag(DragGesture gesture)
	{
		// Ignores drags while the view is hidden or a popup is open.
		if(!gameObject.activeInHierarchy || MySingleton<GUIController>.instance.popupGUIControler.holder.activeInHierarchy)
		{
			return;
		}



		if(gesture.Phase == ContinuousGesturePhase.Started)
		{
			iTween.Stop(movingHolder.gameObject);


			FingerGestures.Finger finger = gesture.Fingers[0];
			dragFingerIndex = finger.Index;

			originX = movingHolder.localPosition.x;

			// Stopping the tween means its oncomplete never fires, so the pending neighbour load
			// is run here.
			if(isAnimating)
			{
 				LoadAfterAnimate();
			}

			Debug.Log("Dragging Started!");
		}
		else
		{
			FingerGestures.Finger finger = gesture.Fingers[0];

			if(finger.Index == dragFingerIndex)
			{
				if(gesture.Phase == ContinuousGesturePhase.Updated)
				{
					// TotalMove is in pixels, and dividing by screenScale converts it to the
					// holder's virtual units.
					movingHolder.localPosition = new Vector3(originX + gesture.TotalMove.x / screenScale, 0, 0);
				}
				else if(gesture.Phase == ContinuousGesturePhase.Ended)
				{
					AutoAnimate(movingHolder.localPosition.x);
					Debug.Log("Dragging Stopped!");
					dragFingerIndex = -1;
				}
			}
			else
			{
				// An event from a different finger ends the drag and snaps the strip as if it had
				// been released.
				AutoAnimate(movingHolder.localPosition.x);
				Debug.Log("Dragging Stopped!");
				dragFingerIndex = -1;
			}
		}

		Debug.Log("The Current Drag is: " + gesture.Phase);
	}
		
	void AutoAnimate(float deltaX)
	{
		// The threshold is 20% of the screen width in virtual units, 230.4 for a width of 1152.
		// Beyond it to the right the strip advances to prevImage, within it the strip returns to
		// the current image, and beyond it to the left it moves to nextImage.
		if(deltaX > Screen.width/screenScale * 0.2f)
		{
			// Duration scales with the remaining distance, measured before AdjustPrev shifts the
			// holder. For x 400 this is (1584-400)/1584 ≈ 0.75, times 0.45 ≈ 0.34 s. The clamp
			// keeps every duration within 0.135 to 0.45 s.
			float moveDistance = imageDistance - movingHolder.localPosition.x;
			float moveRatio = Mathf.Abs(moveDistance)/imageDistance;


			moveRatio = Mathf.Clamp(moveRatio, 0.3f, 1.0f);

			moveRatio *= 0.45f;

			AdjustPrev();

			iTween.MoveTo(movingHolder.gameObject, iTween.Hash("name", "AutoAnimate", 
			                                                   "position", new Vector3(0, 0, 0), 
			                                                   "islocal", true, 
			                                                   "time", moveRatio, 
			                                                   "easetype", easeType, 
			                                                   "oncompletetarget", this.gameObject, 
			                                                   "oncomplete", "LoadAfterAnimate"));


		}
		else if(deltaX <= Screen.width/screenScale * 0.2f
		        && deltaX >= -Screen.width/screenScale * 0.2f)
		{
			// A small offset such as x 100 gives 0.063, which is clamped to 0.3, so the tween
			// lasts 0.135 s.
			float moveDistance = 0 - movingHolder.localPosition.x;
			float moveRatio = Mathf.Abs(moveDistance)/imageDistance;

			moveRatio = Mathf.Clamp(moveRatio, 0.3f, 1.0f);

			moveRatio *= 0.45f;

			AdjustCurrent();

			iTween.MoveTo(movingHolder.gameObject, iTween.Hash("name", "AutoAnimate", 
			                                                   "position", new Vector3(0, 0, 0), 
			                                                   "islocal", true, 
			                                                   "time",  moveRatio, 
			                                                   "easetype", easeType, 
			                                                   "oncompletetarget", this.gameObject, 
			                                                   "oncomplete", "LoadAfterAnimate"));


		}
		else if(deltaX < -Screen.width/screenScale * 0.2f)
		{
			float moveDistance = -imageDistance - movingHolder.localPosition.x;
			float moveRatio = Mathf.Abs(moveDistance)/imageDistance;

			moveRatio = Mathf.Clamp(moveRatio, 0.3f, 1.0f);

			moveRatio *= 0.45f;

			AdjustNext();

			iTween.MoveTo(movingHolder.gameObject, iTween.Hash("name", "AutoAnimate", 
			                                                   "position", new Vector3(0, 0, 0), 
			                                                   "islocal", true, 
			                                                   "time", moveRatio, 
			                                                   "easetype", easeType, 
			                                                   "oncompletetarget", this.gameObject, 
			                                                   "oncomplete", "LoadAfterAnimate"));
		}


		isAnimating = true;
	}

	public void AdjustNext()
	{
		// The old next becomes current, and the old previous, now furthest away, becomes next so
		// it can be reloaded.
		FullScreenImage temp = currentImage;
		currentImage = nextImage;
		nextImage = prevImage;
		prevImage = temp;
		
		ResetPos();
		
		// After ResetPos moves the slots, shifting the holder by one slot keeps the visible
		// picture where it was, so the tween can slide it smoothly to 0.
		movingHolder.localPosition = new Vector3(movingHolder.localPosition.x +imageDistance, 0, 0);

		// The slot at +imageDistance holds the preceding item, so moving to it decrements the
		// index, wrapping to the last item.
		currentIndex --;
		if(currentIndex < 0)
		{
			currentIndex = mediaGallery.mediaList.Count - 1;
		}

		nextToLoad = 1;
	}

	public void AdjustCurrent()
	{
		ResetPos();

		nextToLoad = 0;
	}

	public void AdjustPrev()
	{

		// Mirror of AdjustNext: the old previous becomes current and the old next is queued for
		// reloading.
		FullScreenImage temp = currentImage;
		currentImage = prevImage;
		prevImage = nextImage;
		nextImage = temp;

		ResetPos();
		
		movingHolder.localPosition = new Vector3(movingHolder.localPosition.x - imageDistance, 0, 0);

		// Wraps from the last item back to 0.
		currentIndex ++;
		if(currentIndex >= mediaGallery.mediaList.Count)
		{
			currentIndex = 0;
		}

		nextToLoad = -1;
	}

	public void ResetPos()
	{
		currentImage.transform.localPosition = new Vector3(0, 0, 0);
		prevImage.transform.localPosition = new Vector3(-imageDistance, 0, 0);
		nextImage.transform.localPosition = new Vector3(imageDistance, 0, 0);
	}

	public void LoadAll()
	{
		// Each slot stays hidden until its FetchImageThumbnail sets alpha back to 1.
		prevImage.fullScreenTexture.alpha = 0;
		nextImage.fullScreenTexture.alpha = 0;
		currentImage.fullScreenTexture.alpha = 0;

		int tempIndex;

		// Wraps below 0 to the last item. With a single item, all three slots load the same entry.
		if(currentIndex - 1 < 0)
		{
			tempIndex = mediaGallery.mediaList.Count-1;
		}
		else
		{
			tempIndex = currentIndex-1;
		}

		nextImage.LoadMedia(mediaGallery.mediaList[tempIndex]);

		if(currentIndex +1 >= mediaGallery.mediaList.Count)
		{
			tempIndex = 0;
		}
		else
		{
			tempIndex = currentIndex+1;
		}

		prevImage.LoadMedia(mediaGallery.mediaList[tempIndex]);
		


		currentImage.LoadMedia(mediaGallery.mediaList[currentIndex]);
	}

	public void DeleteCurrent()
	{
		MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.DeletePhoto);
	}

	public void DeleteCurrentConfirmed()
	{
		mediaGallery.DeleteSingleImage(mediaGallery.mediaList[currentIndex]);
	}

	public void AfterDeleteCurrent()
	{
		// Deleting the last item steps back by one. If the list is now empty, the index becomes -1
		// and the gallery is reloaded instead.
		if(currentIndex >= mediaGallery.mediaList.Count)
		{
			currentIndex--;
		}


		if(currentIndex >= 0)
		{
			InstantiateView(currentIndex);
		}
		else
		{
			mediaGallery.ReloadGallery();
		}
	}

	public void LoadAfterAnimate()
	{
		// Only the slot rotated into the far position needs new media, and 0 means the strip
		// snapped back to the same image.
		if(nextToLoad == -1)
		{
			int tempIndex;
			
			if(currentIndex +1 >= mediaGallery.mediaList.Count)
			{
				tempIndex = 0;
			}
			else
			{
				tempIndex = currentIndex+1;
			}


			prevImage.LoadMedia(mediaGallery.mediaList[tempIndex]);
		}
		else if(nextToLoad == 0)
		{
			
		}
		else if(nextToLoad == 1)
		{
			int tempIndex;

			if(currentIndex - 1 < 0)
			{
				tempIndex = mediaGallery.mediaList.Count-1;
			}
			else
			{
				tempIndex = currentIndex-1;
			}

			nextImage.LoadMedia(mediaGallery.mediaList[tempIndex]);
		}

		// Releases assets left unreferenced after the slot swap.
		Resources.UnloadUnusedAssets();

		isAnimating = false;
	}

	public void SaveCurrentImageToPhone()
	{
		MySingleton<GUIController>.instance.mediaGallery.SaveSingleImageToPhone(mediaGallery.mediaList[currentIndex]);
	}
	
	public void ClickedGalleryButton()
	{
		MySingleton<GUIController>.instance.mediaGallery.ReloadGallery();
	}
	
	public void ClickedBackButton()
	{
		MySingleton<GUIController>.instance.mediaGallery.ReloadGallery();
	}

}
