using System;
using UnityEngine;
using Vuforia;

/// <summary>
/// Singleton state machine. It owns one controller per AppState and hands control between them in
/// ChangeState.
/// </summary>
public class MasterController : MySingleton<MasterController> {

	//MEMBER DECLARATIONS
	public AppState currentState;
	public AppState previousState;
	public BaseStateController currentStateController;

	/// <summary>
	/// Stays true only through PickCameraMode, MakeAWish and Instructions. ChangeState clears it
	/// for every other state.
	/// </summary>
	public bool IsSantaMode { get; set; }

	public CameraController cameraController;
	public VuforiaBehaviour vuforiaController;
	public AppStartController appStartController;
	public ARPhotoController arPhotoController;
	public NonARPhotoController nonARPhotoController;
	public GalleryController galleryController;
	public PickCameraModeController chooseARorNonARController;
	public InstructionsController instructionsController;
	public CatalogController catalogController;
	public SettingsController settingsController;
	public LanguageSelectController languageSelectionController;
	public TermsOfUseController termsOfUseController;
	public CreditsController creditsController;
	public StarWarsCopyrightGUIController copyrightController;
	public NexoController nexoController;
	public NexoPreScanController nexoPreScanController;
	/// <summary>
	/// makeAWishController has no FindObjectOfType fallback in Start, so it must be assigned in the
	/// scene.
	/// </summary>
	public ARPhotoController makeAWishController;
		
	public bool goingBackFromEscapeKey = false;
	public bool samsungBuild;
	public AudioPlayer audioPlayer;

	#region EVENTS

	/// <summary>
	/// Called on AppPaused
	/// </summary>
	public event Action<bool> Evt_OnApplicationPaused = (a) => {};
	
	#endregion

	private void Start() 
	{
		//turn Vuforia on (it will NOT start until hitting New photograph)
		this.vuforiaController.enabled = true;
		
		Debug.Log("enabled vuforia");
		
		//do find on the audio player 
		if(this.audioPlayer == null)
		{
			this.audioPlayer = FindObjectOfType(typeof(AudioPlayer)) as AudioPlayer;
		}
		
		//do find on our camera controller
		if(this.cameraController == null)
		{
			this.cameraController = FindObjectOfType(typeof(CameraController)) as CameraController;
		}
		
		//do find on our start controller
		if(this.appStartController == null)
		{
			this.appStartController = FindObjectOfType(typeof(AppStartController)) as AppStartController;
		}
		//do find on our AR photo controller
		if(this.arPhotoController == null)
		{
			this.arPhotoController = FindObjectOfType(typeof(ARPhotoController)) as ARPhotoController;
		}
		// AR is stopped straight after lookup, so tracking stays off until a state that needs it
		// starts it.
		this.arPhotoController.StopAR();
		
		//do find on our nonAR photo controller
		if(this.nonARPhotoController == null)
		{
			this.nonARPhotoController = FindObjectOfType(typeof(NonARPhotoController)) as NonARPhotoController;
		}
		
		//do find on our arPhoto and non AR photo controllers
		if(this.galleryController == null)
		{
			this.galleryController = FindObjectOfType(typeof(GalleryController)) as GalleryController;
		}
		
		//do find on our choose Camera controller
		if(this.chooseARorNonARController == null)
		{
			this.chooseARorNonARController = FindObjectOfType(typeof(PickCameraModeController)) as PickCameraModeController;
		}
		
		//do find on our instructions controller
		if(this.instructionsController == null)
		{
			this.instructionsController = FindObjectOfType(typeof(InstructionsController)) as InstructionsController;
		}
		
		//do find on our catalog controller
		if(this.catalogController == null)
		{
			this.catalogController = FindObjectOfType(typeof(CatalogController)) as CatalogController;
		}
		
		//do find on our settings controller
		if(this.settingsController == null)
		{
			this.settingsController = FindObjectOfType(typeof(SettingsController)) as SettingsController;
		}
		
		//do find on our languageSelection controller
		if(this.languageSelectionController == null)
		{
			this.languageSelectionController = FindObjectOfType(typeof(LanguageSelectController)) as LanguageSelectController;
		}
		
		//do find on our termsOfUse controller
		if(this.termsOfUseController == null)
		{
			this.termsOfUseController = FindObjectOfType(typeof(TermsOfUseController)) as TermsOfUseController;
		}
		
		//do find on our creditsController
		if(this.creditsController == null)
		{
			this.creditsController = FindObjectOfType(typeof(CreditsController)) as CreditsController;
		}
		
		//do find on our copyrightController
		if(this.copyrightController == null)
		{
			this.copyrightController = FindObjectOfType(typeof(StarWarsCopyrightGUIController)) as StarWarsCopyrightGUIController;
		}
		
		//do find on our nexo controller
		if(this.nexoController == null)
		{
			this.nexoController = FindObjectOfType(typeof(NexoController)) as NexoController;
		}
		if (this.nexoPreScanController == null)
		{
			this.nexoPreScanController = FindObjectOfType(typeof(NexoPreScanController)) as NexoPreScanController;
		}

		
		//now set our current states and transition on the starting state
		this.currentState = AppState.AppStart;
		// currentState is set first so that previousState also reads AppStart after this first
		// ChangeState.
		this.ChangeState(AppState.AppStart);
	}
	
	private void Update () 
	{
		//we need to listen for escape key events to go back to the previous state
		//or quit the game if we are on settings or got to AppStart
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// The back key is ignored while a transition is showing, to avoid changing state in
			// the middle of an animation.
			if(!MySingleton<GUIController>.instance.transitionHolder.activeInHierarchy)
			{
				//here we will check to see if the popup message is active
				if(MySingleton<GUIController>.instance.popupGUIControler.holder.activeInHierarchy)
				{
					MySingleton<GUIController>.instance.popupGUIControler.PressedClose();
				}
				//check if we are in settings
				else if(this.currentState == AppState.Settings)
				{
					this.ChangeState(AppState.AppStart);
					
				}
				//check if we are in AR Photo
				else if(this.currentState == AppState.PickCameraMode)
				{
					if(this.previousState == AppState.Gallery)
					{
						this.ChangeState(AppState.Gallery);
					}
					else
					{
						this.ChangeState(AppState.AppStart);
					}
				}
				else if (this.currentState == AppState.Gallery
					&& MySingleton<GUIController>.instance.mediaGallery.fullScreenPanel.activeInHierarchy)
				{
					MySingleton<GUIController>.instance.mediaGallery.ReloadGallery();
				}
				else if(this.currentState == AppState.AppStart)
				{
					// On AppStart, back quits only on the samsung build. Elsewhere it does
					// nothing.
					if(this.samsungBuild)
					{
						Application.Quit();
					}
				}
				else if(this.previousState == AppState.Instructions)
				{
					this.ChangeState(AppState.AppStart);
				}
				else
				{
					Debug.Log(this.currentState.ToString() + " going back to: " + this.previousState.ToString());
					// This holds only one level of history. Going back makes previousState the
					// state just left, so two back presses alternate between two states.
					this.ChangeState(this.previousState);
				}
			}
		}
	}
	
	public void ChangeState(AppState state)
	{
		BaseStateController oldStateController = null;

		if(this.currentStateController != null)
		{
			oldStateController = this.currentStateController;
		}
		
		// previousState is overwritten on every change, including changes made by the back key.
		this.previousState = this.currentState;
		this.currentState = state;


		if (this.currentState != AppState.PickCameraMode
			&& this.currentState != AppState.MakeAWish
			&& this.currentState != AppState.Instructions)
		{
			this.IsSantaMode = false;
		}

		
		//tell currentController to resign control
		if (oldStateController != null)
		{
			// The old controller resigns before the new one takes control.
			oldStateController.ResignControl();
		}
		else
		{
			//this happens for the first time game start only
		}
		
		//now transition in our AR Photo controller
		switch(state)
		{
		case AppState.AppStart:
			this.currentStateController = this.appStartController;
			this.appStartController.TakeControl();
			break;
		case AppState.ARPhoto:
			this.currentStateController = this.arPhotoController;
			this.arPhotoController.TakeControl();
			break;
		case AppState.MakeAWish:
			this.currentStateController = this.makeAWishController;
			this.makeAWishController.TakeControl();
			break;
		case AppState.Gallery:
			this.currentStateController = this.galleryController;
			this.galleryController.TakeControl();
			break;
		case AppState.NonARPhoto:
			this.currentStateController = this.nonARPhotoController;
			this.nonARPhotoController.TakeControl();
			break;
		case AppState.PickCameraMode:
			this.currentStateController = this.chooseARorNonARController;
			this.chooseARorNonARController.TakeControl();
			break;
		case AppState.Instructions:
			this.currentStateController = this.instructionsController;
			this.instructionsController.TakeControl();
			break;
		case AppState.Settings:
			this.currentStateController = this.settingsController;
			this.settingsController.TakeControl();
			break;
		case AppState.Catalog:
			this.currentStateController = this.catalogController;
			this.catalogController.TakeControl();
			break;
		case AppState.LanguageSelect:
			this.currentStateController = this.languageSelectionController;
			this.languageSelectionController.TakeControl();
			break;
		case AppState.TermsOfUse:
			this.currentStateController = this.termsOfUseController;
			this.termsOfUseController.TakeControl();
			break;
		case AppState.Credits:
			this.currentStateController = this.creditsController;
			this.creditsController.TakeControl();
			break;
		case AppState.Nexo:
			this.currentStateController = this.nexoController;
			this.nexoController.TakeControl();
			break;
		case AppState.NexoPreScan:
			this.currentStateController = this.nexoPreScanController;
			this.nexoPreScanController.TakeControl();
			break;
		
		// A state with no case still replaces currentState and resigns the old controller, but
		// currentStateController keeps pointing at the controller that just resigned.
		default:
			break;
		}
		
		MySingleton<MasterController>.instance.SynchGradientsWithState();
		
		//reset this also
		this.goingBackFromEscapeKey = false;
	}
	
	//turns gradients on and off based on state
	public void SynchGradientsWithState()
	{
		// The gradients are hidden only on the camera screens, so they do not cover the live view.
		if(this.currentState == AppState.ARPhoto
		   || this.currentState == AppState.NonARPhoto)
		{
			MySingleton<GUIController>.instance.SetGradientsActive(false);
		}
		else
		{
			MySingleton<GUIController>.instance.SetGradientsActive(true);
		}
	}

	#region I LIED

	/// <summary>
	/// Its string parameter is unused. It reports camera access failure with a popup.
	/// </summary>
	public void CameraAccessDenied(string whyWouldYouDoThat)
	{
		MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.CameraError);
	}

	public void ResetCamera(string iHopeThisWorks)
	{
		Debug.Log("resetting");
		
		//turn Vuforia on (it will NOT start until hitting New photograph)
		this.vuforiaController.enabled = true;
		
		//close everything down
		MySingleton<GUIController>.instance.popupGUIControler.HideAllPopups();
		
		//police the enforcement
		VuforiaManager.Instance.Deinit();
		CameraDevice.Instance.Stop();
		CameraDevice.Instance.Deinit();
		
		//re initialize everything
		CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_DEFAULT);
		CameraDevice.Instance.Start();
		VuforiaManager.Instance.Init();
	}

	public void DeleteDownloads()
	{
		this.arPhotoController.DeleteDownloads();
		this.makeAWishController.DeleteDownloads();
		this.nexoController.DeleteDownloads();
		MySingleton<GUIController>.instance.settingsGUIController
			.RemoveDeleteDownloadsButton();
	}
	
	/// <summary>
	/// Event for when our app is paused
	/// </summary>
	/// <param name="yesNo">Yes no.</param>
	public void ApplicationPaused(string yesNo)
	{
		// String form of the pause event. Only the exact value "true" counts as paused.
		this.Evt_OnApplicationPaused(yesNo == "true");
	}

	/// <summary>
	/// Unity calls this on pause and resume. It forwards to the same event as the string form, so
	/// listeners can receive both.
	/// </summary>
	public void OnApplicationPause(bool yesNo)
	{
		this.Evt_OnApplicationPaused(yesNo);
	}
	
	#endregion

}//master controller
