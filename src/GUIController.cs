/*
 * Singleton hub that holds every screen controller and some shared UI pieces, so other code
 * reaches any screen through MySingleton<GUIController>.instance. Start fills each controller
 * reference left empty by searching the scene, and references that are already set are kept. It
 * also toggles the border gradients and the transition overlay. Every frame it pushes its
 * transition curve into iTween's shared custom ease curve.
 */
using UnityEngine;

public class GUIController : MySingleton<GUIController> {
	//Module GUI Controllers
	public AppStartGUIController     appStartGUIController;
	public NexoGUIController         nexoGuiController;
	public ARPhotoGUIController 	 arPhotoGUIController;
	public NonARPhotoGUIController   nonARPhotoGUIController;
	public GalleryGUIController      galleryGUIController;
	public MediaGallery			     mediaGallery;
	public PickCameraModeGUIController pickCameraModeGUIController;
	public InstructionsGUIController instructionsGUIController;
	public CatalogGUIController      catalogGUIController;
	public SettingsGUIController 	 settingsGUIController;
	public LanguageSelectGUIController languageSelectGUIController;
	public TermsOfUseGUIController 	 termsOfUseGUIController;
	public CreditsGUIController		 creditsGUIController;
	public PopupGUIController        popupGUIControler;
	public NexoPreScanGUIController nexoPreScanGUIController;

	//Other GUI Items
	public GameObject topBorderGradient;
	public GameObject bottomBorderGradient;
	/// <summary>
	/// AppStart hides this overlay on its first showing instead of animating in.
	/// </summary>
	public GameObject transitionHolder;
	public AnimationCurve transitionCurve;

	void Start(){
		if(appStartGUIController == null){
			// FindObjectOfType finds only active objects and returns null when there is none, so a
			// missing screen leaves its field null.
			appStartGUIController = FindObjectOfType(typeof(AppStartGUIController)) as AppStartGUIController;
		}
		if(arPhotoGUIController == null){
			arPhotoGUIController = FindObjectOfType(typeof(ARPhotoGUIController)) as ARPhotoGUIController;
		}
		if(nonARPhotoGUIController == null){
			nonARPhotoGUIController = FindObjectOfType(typeof(NonARPhotoGUIController)) as NonARPhotoGUIController;
		}
		if(galleryGUIController == null){
			galleryGUIController = FindObjectOfType(typeof(GalleryGUIController)) as GalleryGUIController;
		}
		if (pickCameraModeGUIController == null) {
			pickCameraModeGUIController = FindObjectOfType(typeof(PickCameraModeGUIController)) as PickCameraModeGUIController;
		}
		if(instructionsGUIController == null){
			instructionsGUIController = FindObjectOfType(typeof(InstructionsGUIController)) as InstructionsGUIController;
		}
		if(catalogGUIController == null){
			catalogGUIController = FindObjectOfType(typeof(CatalogGUIController)) as CatalogGUIController;
		}
		if(settingsGUIController == null){
			settingsGUIController = FindObjectOfType(typeof(SettingsGUIController)) as SettingsGUIController;
		}
		if(languageSelectGUIController == null){
			languageSelectGUIController = FindObjectOfType(typeof(LanguageSelectGUIController)) as LanguageSelectGUIController;
		}
		if(termsOfUseGUIController == null){
			termsOfUseGUIController = FindObjectOfType(typeof(TermsOfUseGUIController)) as TermsOfUseGUIController;
		}
		if (creditsGUIController == null) {
			creditsGUIController = FindObjectOfType(typeof(CreditsGUIController)) as CreditsGUIController;
		}
		if (popupGUIControler == null) {
			popupGUIControler = FindObjectOfType(typeof(PopupGUIController)) as PopupGUIController;
		}
        if(nexoGuiController == null){
            nexoGuiController = FindObjectOfType(typeof(NexoGUIController)) as NexoGUIController;
        }
		if(nexoPreScanGUIController == null){
			nexoPreScanGUIController = FindObjectOfType(typeof(NexoPreScanGUIController)) as NexoPreScanGUIController;
		}
	}

	public void SetGradientsActive(bool yesNo){
		bottomBorderGradient.SetActive(yesNo);
		topBorderGradient.SetActive(yesNo);
	}

	public void SetTransitionHolderActive(bool yesNo){
		transitionHolder.SetActive(yesNo);
	}

	public void Update(){
		// Because this is applied every frame, any other assignment to iTween.customEaseCurve
		// lasts at most until the next Update.
		SetTranstionAnimCurve();
	}

	public void SetTranstionAnimCurve(){
		iTween.customEaseCurve = transitionCurve;
	}
}
