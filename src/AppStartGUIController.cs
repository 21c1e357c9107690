/*
 * Main menu screen: its buttons switch MasterController to other app states. When it is shown, it
 * picks a transition style from the state the app came from. After its own animation ends, it
 * calls AfterAnimateOff on the screen for the previous state so that screen can finish going away.
 */
using UnityEngine;
using PowerUI;

public class AppStartGUIController : GUIModuleBaseController {

	bool _hasStartedOnce;

	public ScrollView Scroller;

	public override void TransitionOn () {
		// The first showing skips the animation: the holder is turned on directly and the
		// transition overlay is hidden. Later showings use a minor transition when coming back
		// from Catalog, Settings or Instructions.
		if (_hasStartedOnce) {
			AppState previousState = MySingleton<MasterController>.instance.previousState;
			bool isMinorTransition = (previousState == AppState.Catalog || previousState == AppState.Settings || previousState == AppState.Instructions);
			base.TransitionOn(isMinorTransition);
		}
		else {
			holder.SetActive(true);
			MySingleton<GUIController>.instance.SetTransitionHolderActive(false);
			_hasStartedOnce = true;
		}
		// The menu scroll returns to the top on every showing.
		Scroller.SetY(0);
	}

	public void StartBtnPressed()
	{
        MySingleton<MasterController>.instance.ChangeState(AppState.PickCameraMode);
	}

    public void StartNexoBtnPressed(){
        MySingleton<MasterController>.instance.ChangeState(AppState.NexoPreScan);
    }

	public void StartSantaBtnPressed() {
		// Set before the state change, so the AR photo screen's GetController hands out the wish
		// controller.
		MySingleton<MasterController>.instance.IsSantaMode = true;
		MySingleton<MasterController>.instance.ChangeState(AppState.PickCameraMode);
	}

	public override void GalleryBtnPressed()
	{
		MySingleton<MasterController>.instance.ChangeState(AppState.Gallery);
	}

	public void CatalogBtnPressed()
	{
		MySingleton<MasterController>.instance.ChangeState(AppState.Catalog);
	}

	public void SettingsBtnPressed()
	{
		MySingleton<MasterController>.instance.ChangeState(AppState.Settings);
	}

	public override void AfterAnimateOn() {
		base.AfterAnimateOn();
		// MakeAWish shares arPhotoGUIController with ARPhoto. A previous state not listed here
		// gets no call.
		switch(MySingleton<MasterController>.instance.previousState) {
		case AppState.Nexo:
			MySingleton<GUIController>.instance.nexoGuiController.AfterAnimateOff();
			break;
        case AppState.NexoPreScan:
            MySingleton<GUIController>.instance.nexoPreScanGUIController.AfterAnimateOff();
            break;
		case AppState.ARPhoto:
			MySingleton<GUIController>.instance.arPhotoGUIController.AfterAnimateOff();
			break;
        case AppState.MakeAWish:
            MySingleton<GUIController>.instance.arPhotoGUIController.AfterAnimateOff();
            break;
		case AppState.Catalog:
			MySingleton<GUIController>.instance.catalogGUIController.AfterAnimateOff();
			break;
		case AppState.Gallery:
			MySingleton<GUIController>.instance.galleryGUIController.AfterAnimateOff();
			break;
		case AppState.Instructions:
			MySingleton<GUIController>.instance.instructionsGUIController.AfterAnimateOff();
			break;
		case AppState.LanguageSelect:
			MySingleton<GUIController>.instance.languageSelectGUIController.AfterAnimateOff();
			break;
		case AppState.NonARPhoto:
			MySingleton<GUIController>.instance.nonARPhotoGUIController.AfterAnimateOff();
			break;
        case AppState.PickCameraMode:
			MySingleton<GUIController>.instance.pickCameraModeGUIController.AfterAnimateOff();
			break;
		case AppState.Settings:
			MySingleton<GUIController>.instance.settingsGUIController.AfterAnimateOff();
			break;
		case AppState.TermsOfUse:
			MySingleton<GUIController>.instance.termsOfUseGUIController.AfterAnimateOff();
			break;
		}
	}
}
