// The app's scene, built in code as Unity would load it from the scene file: the services, the state
// machine and every state controller, the screens with their buttons, popups and gallery, the camera,
// and the three AR sections (filled by SceneCharacters). Everything is made under an inactive root,
// its inspector fields set, the empty ones filled generically, and only then is the root activated,
// so that Awake / OnEnable run with the fields in place; Start runs on the first frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using static SceneUtil;

/// <summary>
/// Holds the one built scene in static state. Build fills Root and Prefabs, and they stay set until
/// the next Build. Player.SceneComponents adds the objects found under Root, so the command lookups
/// also reach components on objects that are not active. The ClickHandlers that Wire adds are what
/// Player.Press checks before it calls a method as a tap.
/// </summary>
public static class Scene
{
	/// <summary>The scene's root object (active once built).</summary>
	public static GameObject Root { get; private set; }

	/// <summary>The inactive root of the prefabs (gallery items, power page, pack placeholders).</summary>
	public static GameObject Prefabs { get; private set; }

	/// <summary>Wires button to target's method (a button of that method, as the scene file's click handler; cloned with a prefab).</summary>
	public static void Wire(GameObject button, Component target, string method)
	{
		// Each call adds another ClickHandler and never reuses one, so one button can carry
		// several handlers. BuildDownloadView relies on this to wire one button to both its view
		// and its download. Player.Press then finds the button through whichever handler names the
		// pressed component.
		ClickHandler handler = button.AddComponent<ClickHandler>();
		// Player.Press compares this target by reference with the component it resolved, so it
		// must be the very instance a press names, not a copy or a prefab's original.
		handler.target = target;
		// Matched with exact, case-sensitive equality against the reflected method's Name, so it
		// must be spelled as the method is declared.
		handler.method = method;
	}

	/// <summary>The name of the gallery folder under persistentDataPath.</summary>
	public const string GalleryFolder = "Gallery";

	/// <summary>
	/// The GUI object of the current build. MakeScreen parents every screen under it, so Build must
	/// assign it before the first MakeScreen call. A later Build replaces it.
	/// </summary>
	static GameObject gui;

	/// <summary>
	/// Builds the whole scene and activates it (Awake / OnEnable run now, Start on the next frame).
	/// The engine should be clean (Engine.Reset) and its DataFolder / Screen set before.
	/// </summary>
	public static void Build()
	{
		// The prefab root is made inactive before anything is added to it. Gallery items, the
		// power page and the pack placeholders therefore never wake as prefabs; only their clones
		// do.
		Prefabs = new GameObject("Prefabs");
		Prefabs.SetActive(false);
		// The scene root also stays inactive until the very end of Build, after every field is
		// set.
		Root = new GameObject("Scene");
		Root.SetActive(false);

		// ---- services (first in the hierarchy, so they wake first) ----
		GameObject services = Make("Services", Root);
		// The services are the first children of the first child of Root.
		LegoConfigService config = Add<LegoConfigService>("LegoConfigService", services);
		// The built-in config comes from Resources by path. The next check only logs when it is
		// absent; Build goes on, and the service keeps a null file.
		config.BuiltInConfigFile = Resources.Load<TextAsset>("Config/BuiltInConfig");
		if (config.BuiltInConfigFile == null)
		{
			Debug.LogError("Scene: Resources/Config/BuiltInConfig not found next to the program");
		}
		Add<LorreVexLocalization>("LorreVexLocalization", services);
		VideoService video = Add<VideoService>("VideoService", services);
		// AudioService gets its own object holding both an AudioSource and the service. Its field
		// is then pointed at that sibling source, not at a shared one.
		AudioService audio = Make("AudioService", services, typeof(AudioSource), typeof(AudioService)).GetComponent<AudioService>();
		audio.audioSource = audio.GetComponent<AudioSource>();
		// Both clips are created in code with a fixed length in seconds; no audio data is loaded.
		audio.buttonClickClip = AudioClip.Create("ButtonClick", 0.1f);
		audio.stopRecordingClip = AudioClip.Create("StopRecording", 0.3f);
		Add<CoroutineService>("CoroutineService", services);
		DataSetService dataSets = Add<DataSetService>("DataSetService", services);
		// Each section lists every poster set, so another section's poster is seen (as a wrong poster).
		string[] allSets = { "minifig", "santa", "nexo" };
		// All three fields point to the same array instance, so a change to an element made
		// through any one of them shows in all three.
		dataSets.minifigDataSets = allSets;
		dataSets.santaDataSets = allSets;
		dataSets.nexoDataSets = allSets;
		Add<ColeRenderer>("ColeRenderer", services);

		// ---- camera ----
		GameObject arCamera = Make("ARCamera", Root, typeof(Camera), typeof(VuforiaBehaviour));
		// Tagged MainCamera, the tag that Unity's Camera.main looks up.
		arCamera.tag = "MainCamera";
		Camera mainCamera = arCamera.GetComponent<Camera>();
		VuforiaBehaviour vuforia = arCamera.GetComponent<VuforiaBehaviour>();
		// Starts disabled, so it does not run when the scene wakes. The MasterController receives
		// this same component as vuforiaController further down.
		vuforia.enabled = false;
		// The thumbnail camera is a child of the AR camera. The video service's arCamera field
		// takes the ScreenGrabber component, not the Camera, while the grabber itself points back
		// at the main camera.
		ScreenGrabber grabber = Make("ThumbnailCamera", arCamera, typeof(Camera), typeof(ScreenGrabber)).GetComponent<ScreenGrabber>();
		grabber.ArCamera = mainCamera;
		video.arCamera = grabber;

		CameraController cameraController = Add<CameraController>("CameraController", Root);
		// The mask is a square 1536 units wide, the same as the default screen width in
		// PlayerSettings.
		cameraController.cameraMask = Add<UITexture>("cameraMask", cameraController.gameObject);
		cameraController.cameraMask.SetDimensions(1536, 1536);

		// ---- the state machine's helpers ----
		MasterController master = Add<MasterController>("MasterController", Root);
		AudioPlayer audioPlayer = Make("AudioPlayer", Root, typeof(AudioSource), typeof(AudioPlayer)).GetComponent<AudioPlayer>();
		audioPlayer.audioSource = audioPlayer.GetComponent<AudioSource>();
		// One clip per name of AudioClipName, in the order Enum.GetNames returns (sorted by
		// value), each 0.2 seconds long. The array's length always equals the number of names in
		// the enum.
		audioPlayer.clips = Enum.GetNames(typeof(AudioPlayer.AudioClipName)).Select(n => AudioClip.Create(n, 0.2f)).ToArray();
		Add<TrgTrackableEventDispatcher>("TrgTrackableEventDispatcher", Root);
		Add<AudioFocusCallback>("AudioFocusCallback", Root);
		// Player's word and lose-word commands reach this TextRecoBehaviour through
		// Find<TextRecoBehaviour>. It is the only one this build creates.
		Make("TextRecognition", Root, typeof(TextRecoBehaviour), typeof(TextEventHandler));

		// ---- GUI ----
		gui = Make("GUI", Root);
		GUIController guiController = gui.AddComponent<GUIController>();
		guiController.topBorderGradient = Make("TopBorderGradient", gui, typeof(UITexture));
		guiController.bottomBorderGradient = Make("BottomBorderGradient", gui, typeof(UITexture));
		// The transition overlay starts inactive, while both border gradients start active.
		guiController.transitionHolder = MakeInactive("TransitionHolder", gui, typeof(UITexture));
		// An ease-in-out curve from value 0 at time 0 to value 1 at time 1.
		guiController.transitionCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		guiController.appStartGUIController = BuildAppStart();
		PickCameraModeGUIController pickGui = BuildPickCameraMode();
		guiController.pickCameraModeGUIController = pickGui;
		ARPhotoGUIController arGui = MakeScreen<ARPhotoGUIController>("ARPhotoGUI");
		BuildPosterPhotoScreen(arGui);
		// The character scroller goes inside the AR screen's holder, with pages 500 units apart
		// and horizontal drag (the BuildScroller default).
		arGui.scroller = BuildScroller("CharacterScroller", arGui.holder, 500f);
		guiController.arPhotoGUIController = arGui;
		// The minifig and Santa sections share arGui; only the Nexo section gets its own screen,
		// which adds the power selector.
		NexoGUIController nexoGui = MakeScreen<NexoGUIController>("NexoGUI");
		BuildPosterPhotoScreen(nexoGui);
		BuildPowerSelector(nexoGui);
		guiController.nexoGuiController = nexoGui;
		guiController.nonARPhotoGUIController = BuildNonARPhoto();
		// The gallery controller is built first because BuildMediaGallery needs its holder as the
		// parent.
		guiController.galleryGUIController = MakeScreen<GalleryGUIController>("GalleryGUI");
		guiController.mediaGallery = BuildMediaGallery(guiController.galleryGUIController.holder);
		guiController.instructionsGUIController = BuildInstructions();
		guiController.catalogGUIController = BuildCatalog();
		guiController.settingsGUIController = BuildSettings();
		guiController.languageSelectGUIController = BuildLanguageSelect();
		guiController.termsOfUseGUIController = MakeScreen<TermsOfUseGUIController>("TermsOfUseGUI");
		guiController.creditsGUIController = MakeScreen<CreditsGUIController>("CreditsGUI");
		guiController.nexoPreScanGUIController = MakeScreen<NexoPreScanGUIController>("NexoPreScanGUI");
		guiController.popupGUIControler = BuildPopups();
		StarWarsCopyrightGUIController copyright = Add<StarWarsCopyrightGUIController>("StarWarsCopyrightGUI", gui);
		copyright.holder = MakeInactive("holder", copyright.gameObject, typeof(UILabel));
		// Terms of use and credits share one controller class. Each gets a scroll view inside its
		// own holder, so this loop can only run after both screens exist.
		foreach (TermsOfUseGUIController page in new TermsOfUseGUIController[] { guiController.termsOfUseGUIController, guiController.creditsGUIController })
		{
			page.scrollView = Add<UIScrollView>("scrollView", page.holder);
		}

		// Must follow the screen builds: it reads nexoGui.Scroller, arGui.scroller and the
		// gallery's panels, and it would throw on any of them being null.
		BuildVisualHelpers(arGui, nexoGui, guiController.mediaGallery);

		// ---- states ----
		GameObject states = Make("States", Root);
		master.cameraController = cameraController;
		master.vuforiaController = vuforia;
		master.audioPlayer = audioPlayer;
		master.copyrightController = copyright;
		// Each state controller sits on its own child of States. The field names differ from the
		// object names, for example chooseARorNonARController on "PickCameraMode".
		master.appStartController = Add<AppStartController>("AppStart", states);
		master.chooseARorNonARController = Add<PickCameraModeController>("PickCameraMode", states);
		master.nonARPhotoController = Add<NonARPhotoController>("NonARPhoto", states);
		master.galleryController = Add<GalleryController>("Gallery", states);
		master.instructionsController = Add<InstructionsController>("Instructions", states);
		master.catalogController = Add<CatalogController>("Catalog", states);
		master.settingsController = Add<SettingsController>("Settings", states);
		master.languageSelectionController = Add<LanguageSelectController>("LanguageSelect", states);
		master.termsOfUseController = Add<TermsOfUseController>("TermsOfUse", states);
		master.creditsController = Add<CreditsController>("Credits", states);
		master.nexoPreScanController = Add<NexoPreScanController>("NexoPreScan", states);
		// Section also sets each section's guiController, which is why arGui and nexoGui have to
		// exist before this point.
		master.arPhotoController = Section<ARPhotoController>("MinifigSection", states, arGui);
		master.makeAWishController = Section<ARPhotoController>("SantaSection", states, arGui);
		master.nexoController = Section<NexoController>("NexoSection", states, nexoGui);

		// ---- the AR sections' contents ----
		SceneCharacters.BuildSection("minifig", master.arPhotoController, mainCamera);
		SceneCharacters.BuildSection("santa", master.makeAWishController, mainCamera);
		SceneCharacters.BuildSection("nexo", master.nexoController, mainCamera);
		// LinkSections reads the Santa section's characters, so it runs only after SceneCharacters
		// has filled them.
		LinkSections(master, pickGui);

		// ---- blanks for the rest, then wake ----
		FillEmptyFields(new[] { Root, Prefabs });
		Root.SetActive(true);

		// The recording SDK reports that it has initialised once the services listen.
		Everyplay.HostStart();
	}

	// ================================================================ screens

	/// <summary>A screen: its controller on an active object, the sliding holder (inactive) with header and footer.</summary>
	static T MakeScreen<T>(string name) where T : GUIModuleBaseController
	{
		// The controller's object is active under GUI, while its holder starts inactive.
		// Player.Rank and RefuseHiddenTap treat a screen as showing only when
		// holder.activeInHierarchy is true, so a new screen is not tappable until something
		// activates its holder.
		GameObject go = Make(name, gui);
		T screen = go.AddComponent<T>();
		screen.holder = MakeInactive("holder", go);
		// Header and footer sit under the holder, so they show and hide with it.
		screen.header = Make("header", screen.holder);
		screen.footer = Make("footer", screen.holder);
		return screen;
	}

	/// <summary>A button: an object with a UIButton (and a label).</summary>
	static GameObject Button(string name, GameObject parent)
	{
		// The object gets a UIButton and a UISprite. Player.Press accepts a tap on a wired button
		// only when it is active in the hierarchy and its UIButton, when present, isEnabled.
		return Make(name, parent, typeof(UIButton), typeof(UISprite));
	}

	static ScrollView BuildScroller(string name, GameObject parent, float pageSize)
	{
		GameObject go = Make(name, parent, typeof(ScrollView), typeof(DragRecognizer), typeof(Texture2DPool));
		// The recognizer's event message name is set to "OnDragging".
		go.GetComponent<DragRecognizer>().EventMessageName = "OnDragging";
		Texture2DPool pool = go.GetComponent<Texture2DPool>();
		pool.width = 256;
		pool.height = 256;
		ScrollView scroller = go.GetComponent<ScrollView>();
		scroller.pageSize = pageSize;
		// Only the x axis of a drag moves the scroller here. BuildAppStart replaces this with y
		// only and limits the range to 0–1200.
		scroller.dragScale = new Vector3(1f, 0f, 0f);
		return scroller;
	}

	static AppStartGUIController BuildAppStart()
	{
		AppStartGUIController screen = MakeScreen<AppStartGUIController>("AppStartGUI");
		// The start screen's scroller is vertical, with pages 400 units apart.
		screen.Scroller = BuildScroller("Scroller", screen.holder, 400f);
		screen.Scroller.dragScale = new Vector3(0f, 1f, 0f);
		screen.Scroller.yRange = new Vector2(0f, 1200f);
		return screen;
	}

	static PickCameraModeGUIController BuildPickCameraMode()
	{
		PickCameraModeGUIController screen = MakeScreen<PickCameraModeGUIController>("PickCameraModeGUI");
		screen.PreScanPosters = BlankTexture("PreScanPosters", 16, 9);
		screen.SantaPoster = BlankTexture("SantaPoster", 8, 10);
		screen.PosterTexture = Add<UITexture>("PosterTexture", screen.holder);
		screen.NormalInstructionLocalizationKey = "pick-camera-mode-instructions";
		screen.SantaInstructionLocalizationKey = "pick-camera-mode-instructions-santa";
		screen.InstructionLabel = Make("InstructionLabel", screen.holder, typeof(UILabel), typeof(McDUILocalize)).GetComponent<McDUILocalize>();
		screen.NotInStoreButton = Button("NotInStoreButton", screen.holder);
		// Stored as a Transform, so Wire is given its gameObject below.
		screen.ScanNowButton = Button("ScanNowButton", screen.holder).transform;
		// The Santa pack's download lives on the pick-camera screen. Its loader stays unset here
		// and is filled in by LinkSections once the Santa characters exist.
		screen.DownloadSanta = Make("DownloadSanta", screen.holder, typeof(ARAssetDownload)).GetComponent<ARAssetDownload>();
		screen.DownloadSanta.view = BuildDownloadView(screen.DownloadSanta.gameObject);
		Wire(screen.NotInStoreButton, screen, "PressedNonARButton");
		Wire(screen.ScanNowButton.gameObject, screen, "PressedARButton");
		return screen;
	}

	/// <summary>A pack's download view on the object of its ARAssetDownload; its buttons forward to that download.</summary>
	public static DownloadView BuildDownloadView(GameObject parent)
	{
		// The view is a child of the object that holds the ARAssetDownload. Its buttons sit under
		// the view, and the progress label sits under progressHolder.
		DownloadView view = Add<DownloadView>("DownloadView", parent);
		view.downloadButton = Button("downloadButton", view.gameObject);
		view.restartButton = Button("restartButton", view.gameObject);
		view.cancelButton = Button("cancelButton", view.gameObject);
		view.installButton = Button("installButton", view.gameObject);
		view.progressHolder = Make("progressHolder", view.gameObject);
		view.progressLabel = Add<UILabel>("progressLabel", view.progressHolder);
		view.installingHolder = Make("installingHolder", view.gameObject);
		// Each of the four buttons gets two handlers, one for the view and one for the parent's
		// ARAssetDownload, both with the same method name. The dictionary is keyed by four
		// distinct new buttons, so no key collides.
		foreach (KeyValuePair<GameObject, string> button in new Dictionary<GameObject, string> { { view.downloadButton, "PressedDownload" },
			{ view.restartButton, "PressedRestart" }, { view.cancelButton, "PressedCancel" }, { view.installButton, "PressedInstall" } })
		{
			Wire(button.Key, view, button.Value);
			// If the parent has no ARAssetDownload, the handler's target is null. Player.Press
			// then finds this button only through the view's handler.
			Wire(button.Key, parent.GetComponent<ARAssetDownload>(), button.Value);
		}
		return view;
	}

	/// <summary>The parts of every photo screen: flash, camera button, overlays, countdown.</summary>
	static UITimer BuildPhotoScreen(TakePhotoGUIController screen)
	{
		// The flash starts inactive under the holder.
		screen.flash = MakeInactive("Flash", screen.holder, typeof(UITexture), typeof(FlashEffect)).GetComponent<FlashEffect>();
		screen.cameraButton = Button("CameraButton", screen.holder);
		Wire(screen.cameraButton, screen, "TakePhoto");
		// The header and footer are the overlays a photo hides. The AR-object list is an empty
		// array, not null.
		screen.hideableScreenOverlays = new[] { screen.header, screen.footer };
		screen.hideableARobjects = new GameObject[0];
		// The countdown is returned so the poster screens can give it tick and end clips.
		// BuildNonARPhoto ignores the return value, so its countdown gets none here.
		UITimer countdown = Make("CountdownTimer", screen.holder, typeof(Animator), typeof(UITimer)).GetComponent<UITimer>();
		countdown.label = Add<UILabel>("label", countdown.gameObject);
		screen.countdownTimer = countdown;
		return countdown;
	}

	/// <summary>The parts shared by the AR and Nexo photo screens: capture, countdown, recording, centre buttons.</summary>
	static void BuildPosterPhotoScreen(TakePosterPhotoGUIController screen)
	{
		GameObject holder = screen.holder;
		UITimer countdown = BuildPhotoScreen(screen);
		countdown.changeClip = AudioClip.Create("TimerTick", 0.2f);
		countdown.finishClip = AudioClip.Create("TimerEnd", 0.4f);
		// The pulse animator is added to the camera button itself, the same object that later
		// serves as the centre photo button.
		screen.cameraButtonPulseAnimator = screen.cameraButton.AddComponent<Animator>();
		UIVideoTimer videoTimer = Make("VideoTimer", holder, typeof(Animator), typeof(UIVideoTimer)).GetComponent<UIVideoTimer>();
		videoTimer.label = Add<UILabel>("label", videoTimer.gameObject);
		screen.videoTimer = videoTimer;
		// The two toggle buttons call the opposite mode: a tap on cameraOn calls ToggleToVideo,
		// and a tap on videoOn calls ToggleToCamera.
		CameraVideoToggleView toggle = Add<CameraVideoToggleView>("VideoToggle", holder);
		toggle.cameraOnButton = Button("cameraOn", toggle.gameObject).transform;
		toggle.videoOnButton = Button("videoOn", toggle.gameObject).transform;
		toggle.bothOff = Make("bothOff", toggle.gameObject, typeof(UISprite)).transform;
		Wire(toggle.cameraOnButton.gameObject, screen, "ToggleToVideo");
		Wire(toggle.videoOnButton.gameObject, screen, "ToggleToCamera");
		screen.videoToggle = toggle;
		screen.PauseButton = Button("PauseButton", holder);
		Wire(screen.PauseButton, screen, "PressedPause");
		screen.PlayButton = Button("PlayButton", holder);
		Wire(screen.PlayButton, screen, "PressedPlay");

		// The outline controller goes on the screen's always-active object, while all the buttons
		// it drives sit under the holder.
		ScanningOutlineController outline = screen.gameObject.AddComponent<ScanningOutlineController>();
		outline.scannerPanelAnimator = Make("ScannerPanel", holder, typeof(Animator)).GetComponent<Animator>();
		outline.standPromptAnimators = new[] { Make("StandPrompt", holder, typeof(Animator)).GetComponent<Animator>() };
		// The centre photo button is the screen's camera button (pulsed once it has scaled in).
		outline.photoButton = screen.cameraButton;
		outline.recordButton = Button("RecordButton", holder);
		Wire(outline.recordButton, screen, "StartRecording");
		outline.stopRecordButton = Button("StopRecordButton", holder);
		Wire(outline.stopRecordButton, screen, "BtnEvent_StopRecording");
		outline.playButton = Button("PlayCenterButton", holder);
		Wire(outline.playButton, screen, "PlayButtonPressed");
		outline.selectButton = Button("SelectButton", holder);
		ButtonCrossFade fade = outline.selectButton.AddComponent<ButtonCrossFade>();
		// Both looks are children of the select button. Only the enabled look is wired, so only it
		// forwards a tap.
		fade.enabledLook = Make("enabledLook", outline.selectButton);
		fade.disabledLook = Make("disabledLook", outline.selectButton);
		// The live select button is inside the enabled look: the disabled look takes no taps.
		Wire(fade.enabledLook, screen, screen is NexoGUIController ? "SelectPower" : "SelectCharacter");
		if (screen is ARPhotoGUIController ar)
		{
			// Only the AR screen gets a character selector animator.
			ar.selectorAnim = Make("CharacterSelector", holder, typeof(Animator)).GetComponent<Animator>();
		}
	}

	/// <summary>Nexo's power selector: holder, scroller, the download-all page and the power page prefab.</summary>
	static void BuildPowerSelector(NexoGUIController screen)
	{
		screen.PowerSelectAnimator = Make("PowerSelector", screen.holder, typeof(Animator)).GetComponent<Animator>();
		screen.SelectorHolder = Make("SelectorHolder", screen.holder).transform;
		// The power scroller sits under SelectorHolder, not directly under the holder. The texture
		// pool that BuildScroller added is reused for the screen.
		screen.Scroller = BuildScroller("PowerScroller", screen.SelectorHolder.gameObject, 500f);
		screen.TexturePool = screen.Scroller.GetComponent<Texture2DPool>();
		// The download-all page starts inactive inside the scroller.
		DownloadAllView all = MakeInactive("DownloadAllView", screen.Scroller.gameObject, typeof(DownloadAllView)).GetComponent<DownloadAllView>();
		all.downloadAllButton = Button("downloadAllButton", all.gameObject);
		Wire(all.downloadAllButton, all, "PressedDownloadAll");
		all.progressHolder = Make("progressHolder", all.gameObject);
		all.progressLabel = Add<UILabel>("progressLabel", all.progressHolder);
		all.background = Add<UISprite>("background", all.gameObject);
		screen.DownloadAllView = all;

		// The power page is a prefab under the inactive Prefabs root, so it never wakes itself;
		// the screen clones it.
		GameObject page = Make("PowerPage", Prefabs, typeof(UIWidget), typeof(SelectableNexoPower), typeof(ARAssetDownload));
		SelectableNexoPower power = page.GetComponent<SelectableNexoPower>();
		// BuildDownloadView already wires each button to the page's ARAssetDownload, because the
		// page holds one.
		power.DownloadView = BuildDownloadView(page);
		page.GetComponent<ARAssetDownload>().view = power.DownloadView;
		page.GetComponent<ARAssetDownload>().asset = power;
		// The download button now carries three handlers, for the view, the ARAssetDownload and
		// the power. Player.Press accepts a tap naming any of them.
		Wire(power.DownloadView.downloadButton, power, "PressedDownload");
		Add<UITexture>("icon", page);
		screen.PowerPrefab = page;
	}

	static NonARPhotoGUIController BuildNonARPhoto()
	{
		NonARPhotoGUIController screen = MakeScreen<NonARPhotoGUIController>("NonARPhotoGUI");
		BuildPhotoScreen(screen);
		screen.kidSiloutte = Make("KidSiloutte", screen.holder, typeof(Animator)).GetComponent<Animator>();
		screen.characterOverlayAnimator = Make("CharacterOverlay", screen.holder, typeof(Animator)).GetComponent<Animator>();
		// The two character slots are Transforms of UITexture objects under the holder.
		screen.character1 = Make("Character1", screen.holder, typeof(UITexture)).transform;
		screen.character2 = Make("Character2", screen.holder, typeof(UITexture)).transform;
		return screen;
	}

	/// <summary>Pages under a moving holder, one imageDistance (1536) apart.</summary>
	static GameObject[] Pages(Transform movingHolder, int count, string prefix)
	{
		GameObject[] pages = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			pages[i] = Make(prefix + i, movingHolder.gameObject, typeof(UITexture));
			// Page i sits at x = i × 1536. For example, page 3 is at 4608, so one page width is
			// one step of the moving holder.
			pages[i].transform.localPosition = new Vector3(i * 1536f, 0f, 0f);
		}
		return pages;
	}

	/// <summary>A paged screen (the catalog and the instructions): drag, moving holder, pages and the two wired arrows.</summary>
	static T BuildPaged<T>(string name, int pages, string prefix) where T : CatalogGUIController
	{
		// The constraint means any T built here, instructions included, is a CatalogGUIController.
		T screen = MakeScreen<T>(name);
		// The drag recognizer is on the screen's active object, not on the holder.
		screen.gameObject.AddComponent<DragRecognizer>();
		screen.movingHolder = Make("movingHolder", screen.holder).transform;
		screen.allCatalogPages = Pages(screen.movingHolder, pages, prefix);
		screen.leftButton = Button("LeftButton", screen.holder);
		Wire(screen.leftButton, screen, "PressedLeft");
		screen.rightButton = Button("RightButton", screen.holder);
		Wire(screen.rightButton, screen, "PressedRight");
		return screen;
	}

	static CatalogGUIController BuildCatalog()
	{
		return BuildPaged<CatalogGUIController>("CatalogGUI", 5, "CatalogPage");
	}

	static InstructionsGUIController BuildInstructions()
	{
		// Poster pages 0-2, Nexo pages 3-4, welcome pages 5-6.
		InstructionsGUIController screen = BuildPaged<InstructionsGUIController>("InstructionsGUI", 7, "InstructionPage");
		// Each set's end equals the next set's start, and the last ends at 7, the page count
		// passed to BuildPaged. Only the Poster set starts active.
		screen.instructionSets = new List<InstructionsGUIController.InstructionSet>
		{
			new InstructionsGUIController.InstructionSet { start = 0, end = 3, active = true, InstructionType = InstructionsGUIController.InstructionType.Poster },
			new InstructionsGUIController.InstructionSet { start = 3, end = 5, active = false, InstructionType = InstructionsGUIController.InstructionType.Nexo },
			new InstructionsGUIController.InstructionSet { start = 5, end = 7, active = false, InstructionType = InstructionsGUIController.InstructionType.Welcome },
		};
		screen.nonARInstructions = Make("NonARInstructions", screen.holder, typeof(UITexture));
		screen.closeButton = Button("CloseButton", screen.holder);
		Wire(screen.closeButton, screen, "PressedCloseButton");
		// Both close buttons call the same method.
		screen.specialCloseButton = Button("SpecialCloseButton", screen.holder);
		Wire(screen.specialCloseButton, screen, "PressedCloseButton");
		return screen;
	}

	static SettingsGUIController BuildSettings()
	{
		SettingsGUIController screen = MakeScreen<SettingsGUIController>("SettingsGUI");
		screen.UpperButtonGroup = Make("UpperButtonGroup", screen.holder);
		screen.LowerButtonGroup = Make("LowerButtonGroup", screen.holder);
		screen.onButton = Button("SoundOnButton", screen.UpperButtonGroup).GetComponent<UIButton>();
		screen.offButton = Button("SoundOffButton", screen.UpperButtonGroup).GetComponent<UIButton>();
		Wire(screen.onButton.gameObject, screen, "PressedSoundOn");
		Wire(screen.offButton.gameObject, screen, "PressedSoundOff");
		screen.onToggle = Add<UISprite>("SoundOnToggle", screen.UpperButtonGroup);
		screen.offToggle = Add<UISprite>("SoundOffToggle", screen.UpperButtonGroup);
		screen.DeleteDownloadsButton = Button("DeleteDownloadsButton", screen.holder);
		// The delete button starts hidden, and it is its method's only wired button. Until
		// something shows it, Player.Press refuses SettingsGUIController.PressedDeleteDownloads as
		// hidden.
		screen.DeleteDownloadsButton.SetActive(false);
		Wire(screen.DeleteDownloadsButton, screen, "PressedDeleteDownloads");
		// The rating button has no click handler, so Player.Press checks no wired button for it.
		Make("AppRatingButton", screen.holder, typeof(UISprite), typeof(AppRatingButton));
		return screen;
	}

	/// <summary>
	/// Each name is both a field prefix and a method suffix. For example, "chineseTraditional"
	/// fills the field chineseTraditionalButton and wires PressedChineseTraditional, and
	/// "portugese" wires PressedPortugese. Each field name must exist exactly as written here.
	/// </summary>
	static readonly string[] languageFields =
	{
		"czech", "danish", "english", "spanish", "french", "hungarian", "dutch", "norwegian", "polish", "slovak",
		"finnish", "swedish", "korean", "chinese", "chineseTraditional", "russian", "thai", "japanese", "portugese", "italian",
	};

	static LanguageSelectGUIController BuildLanguageSelect()
	{
		LanguageSelectGUIController screen = MakeScreen<LanguageSelectGUIController>("LanguageSelectGUI");
		foreach (string language in languageFields)
		{
			LanguageButton button = Make(language + "Button", screen.holder, typeof(UIButton), typeof(UILabel), typeof(LanguageButton)).GetComponent<LanguageButton>();
			button.selectedIndicator = Make("selected", button.gameObject, typeof(UISprite));
			SetField(screen, language + "Button", button);
			// The method name is formed by upper-casing only the first letter, with the invariant
			// culture.
			Wire(button.gameObject, screen, "Pressed" + char.ToUpperInvariant(language[0]) + language.Substring(1));
		}
		return screen;
	}

	static PopupGUIController BuildPopups()
	{
		// Player.OpenPopup reports this controller's currentPopupType only while its holder is
		// active in the hierarchy; otherwise it reports "none".
		PopupGUIController popups = MakeScreen<PopupGUIController>("PopupGUI");
		popups.closeButton = Button("CloseButton", popups.holder);
		Wire(popups.closeButton, popups, "PressedClose");
		foreach (string field in new[] { "save", "saveError", "cameraError", "galleryFullError", "deletePhoto", "rateApp",
			"sunsetMessage", "memoryFullError", "noInternetError", "downloadInterrupted", "unsupportedDevice", "recordingError",
			"wrongPosterNexo", "wrongPosterMinifig", "wrongPosterSanta" })
		{
			// Each popup is inactive under the holder, and its object name equals the field that
			// SetField fills.
			GameObject popup = Make(field, popups.holder, typeof(UISprite), typeof(UILabel));
			popup.SetActive(false);
			SetField(popups, field, popup);
		}
		popups.MinifigPrompt = new PopupGUIController.SectionPromptEntry { Title = "Minifigure poster", Texture = BlankTexture("MinifigPrompt") };
		popups.SantaPrompt = new PopupGUIController.SectionPromptEntry { Title = "Santa poster", Texture = BlankTexture("SantaPrompt") };
		popups.NexoPrompt = new PopupGUIController.SectionPromptEntry { Title = "Nexo shield", Texture = BlankTexture("NexoPrompt") };
		List<PopupGUIController.SectionPromptObject> prompts = new List<PopupGUIController.SectionPromptObject>();
		// Reads the three wrong-poster fields, so this loop must run after the loop above has set
		// them. The Prompts order is minifig, Santa, Nexo.
		foreach (GameObject popup in new[] { popups.wrongPosterMinifig, popups.wrongPosterSanta, popups.wrongPosterNexo })
		{
			// Each wrong-poster popup gets its own title label and texture as children.
			prompts.Add(new PopupGUIController.SectionPromptObject
			{
				Title = Add<UILabel>("PromptTitle", popup),
				Texture = Add<UITexture>("PromptTexture", popup),
			});
		}
		popups.Prompts = prompts.ToArray();
		return popups;
	}

	/// <summary>
	/// The media gallery inside the gallery screen's holder (so it shows, and its Start lists the
	/// folder, when the gallery first opens; a gallery listed at launch would be listed again by
	/// TransitionOn), its item prefabs, and the full screen view with its three images.
	/// </summary>
	static MediaGallery BuildMediaGallery(GameObject holder)
	{
		MediaGallery gallery = Add<MediaGallery>("MediaGallery", holder);
		gallery.imageFolderPath = GalleryFolder;
		gallery.galleryPanel = Make("GalleryPanel", gallery.gameObject);
		gallery.galleryScrollPanel = Make("ScrollPanel", gallery.galleryPanel, typeof(UIPanel), typeof(UIScrollView)).GetComponent<UIPanel>();
		// The table lays its items out in 3 columns with 10 units of padding on each axis.
		gallery.galleryTable = Make("Table", gallery.galleryScrollPanel.gameObject, typeof(UITable), typeof(BoxCollider)).GetComponent<UITable>();
		gallery.galleryTable.columns = 3;
		gallery.galleryTable.padding = new Vector2(10f, 10f);
		gallery.colliderContainer = Make("ColliderContainer", gallery.galleryPanel, typeof(BoxCollider));
		gallery.fullScreenTexture = Add<UITexture>("FullScreenTexture", gallery.gameObject);
		gallery.frameTextureTemp = Add<UITexture>("FrameTextureTemp", gallery.gameObject);
		foreach (string field in new[] { "selectionBtnOn", "selectionBtnOff", "deleteBtnOn", "deleteBtnOff", "downloadBtnOn", "downloadBtnOff" })
		{
			SetField(gallery, field, Button(field, gallery.galleryPanel));
		}
		// The "on" looks are the live batch buttons; selection toggles between its two.
		Wire(gallery.selectionBtnOff, gallery, "StartMultiSelection");
		Wire(gallery.selectionBtnOn, gallery, "StopMultiSelection");
		Wire(gallery.deleteBtnOn, gallery, "DeleteImages");
		Wire(gallery.downloadBtnOn, gallery, "SaveImageToPhone");
		// Both item prefabs live under the inactive Prefabs root.
		gallery.photoContentPrefab = GalleryItem<PhotoGalleryContent>("PhotoItem");
		gallery.videoContentPrefab = GalleryItem<VideoGalleryContent>("VideoItem");

		// The full-screen panel carries its own DragRecognizer beside the view.
		GameObject full = Make("FullScreenPanel", gallery.gameObject, typeof(UIPanel), typeof(DragRecognizer), typeof(FullScreenView));
		FullScreenView view = full.GetComponent<FullScreenView>();
		view.mediaGallery = gallery;
		view.movingHolder = Make("movingHolder", full).transform;
		view.movieCurtain = Make("MovieCurtain", full, typeof(Animator)).GetComponent<Animator>();
		view.prevImage = MakeFullScreenImage("PrevImage", view);
		// With no object name given, Player.FindComponent for FullScreenImage returns this
		// currentImage field whenever it is set, not a ranked candidate.
		view.currentImage = MakeFullScreenImage("CurrentImage", view);
		view.nextImage = MakeFullScreenImage("NextImage", view);
		gallery.fullScreenPanel = full;
		return gallery;
	}

	static FullScreenImage MakeFullScreenImage(string name, FullScreenView view)
	{
		FullScreenImage image = Make(name, view.movingHolder.gameObject, typeof(UIPanel), typeof(FullScreenImage)).GetComponent<FullScreenImage>();
		// All three images share the view's one movie curtain.
		image.movieCurtain = view.movieCurtain;
		image.fullScreenTexture = Add<UITexture>("Texture", image.gameObject);
		// The texture is 1536 square, like the camera mask.
		image.fullScreenTexture.SetDimensions(1536, 1536);
		image.videoPlayButton = Button("PlayButton", image.gameObject).transform;
		Wire(image.videoPlayButton.gameObject, image, "PlayRecording");
		return image;
	}

	/// <summary>A gallery item prefab: a widget with the item script, its animator and a thumbnail holding a placeholder.</summary>
	static GameObject GalleryItem<T>(string name) where T : MediaGalleryContent
	{
		// The item is a 300 by 300 widget, and its thumbnail has the same size. The thumbnail
		// shows a placeholder texture until something replaces mainTexture.
		GameObject item = Make(name, Prefabs, typeof(UIWidget), typeof(Animator), typeof(T));
		item.GetComponent<UIWidget>().SetDimensions(300, 300);
		T content = item.GetComponent<T>();
		content.thumbnailTexture = Add<UITexture>("Thumbnail", item);
		content.thumbnailTexture.SetDimensions(300, 300);
		content.thumbnailTexture.mainTexture = BlankTexture("ThumbnailPlaceholder");
		// Both outlines start active.
		content.selectedOutline = Make("SelectedOutline", item, typeof(UISprite));
		content.unselectedOutline = Make("UnselectedOutline", item, typeof(UISprite));
		return item;
	}

	/// <summary>
	/// The interface's helper scripts, where their class fits: the power selector's tiled backdrop
	/// and scanning reticle, Nexo's sound bank, the character selector's viewport camera and its
	/// drag switched off while recording, an animated scan texture, a sliding hint, the gallery's
	/// aspect-kept panel.
	/// </summary>
	static void BuildVisualHelpers(ARPhotoGUIController arGui, NexoGUIController nexoGui, MediaGallery gallery)
	{
		HorizontalTilingBackground tiling = Add<HorizontalTilingBackground>("SelectorBackdrop", nexoGui.holder);
		// The backdrop follows the power scroller's transform.
		tiling.target = nexoGui.Scroller.transform;
		tiling.testTexture = Add<UITexture>("tiles", tiling.gameObject);

		ReticleView reticle = Add<ReticleView>("Reticle", nexoGui.holder);
		// Both reticle parts start inactive; only the swirl's animator starts active.
		reticle.frame = MakeInactive("frame", reticle.gameObject, typeof(UnityEngine.UI.Image), typeof(GhostView)).GetComponent<GhostView>();
		reticle.rotateIcon = MakeInactive("rotateIcon", reticle.gameObject, typeof(UnityEngine.UI.Image), typeof(GhostView)).GetComponent<GhostView>();
		reticle.SwirlAnim = Make("swirl", reticle.gameObject, typeof(Animator)).GetComponent<Animator>();

		// NexoAudio sits on the Nexo screen's active object, not in its holder.
		NexoAudioManager sounds = Add<NexoAudioManager>("NexoAudio", nexoGui.gameObject);
		// Each name is the name of an AudioSource field on NexoAudioManager, filled with a source
		// whose one-second clip does not play on awake.
		foreach (string field in new[] { "PowerUp", "ShieldCharge", "SecondaryAnimSound", "ShieldDownload", "ShieldDownloaded", "SwordTornado" })
		{
			AudioSource source = Add<AudioSource>(field, sounds.gameObject);
			source.clip = AudioClip.Create(field, 1f);
			source.playOnAwake = false;
			SetField(sounds, field, source);
		}

		UIViewport viewport = Make("SelectorViewport", arGui.holder, typeof(Camera), typeof(UIViewport)).GetComponent<UIViewport>();
		// NGUI's interface camera (orthographic over the 2048-high layout) places the viewport's corners.
		viewport.sourceCamera = Make("UICamera", Root, typeof(Camera)).GetComponent<Camera>();
		viewport.sourceCamera.orthographic = true;
		// For an orthographic camera the size is half the visible height, so 1024 spans the
		// 2048-high layout.
		viewport.sourceCamera.orthographicSize = 1024f;
		viewport.topLeft = Make("topLeft", arGui.holder).transform;
		// The corners span from x −400 to 400 and from y 300 to −300, an area 800 by 600 units.
		viewport.topLeft.localPosition = new Vector3(-400f, 300f, 0f);
		viewport.bottomRight = Make("bottomRight", arGui.holder).transform;
		viewport.bottomRight.localPosition = new Vector3(400f, -300f, 0f);
		// While recording, this switches off the character scroller's DragRecognizer, the one
		// BuildScroller added. Player's drag command then fails with "no enabled, active
		// DragRecognizer".
		Make("DragLock", arGui.holder, typeof(DisableComponentWhileRecording)).GetComponent<DisableComponentWhileRecording>()
			.componentToDisable = arGui.scroller.GetComponent<DragRecognizer>();

		GameObject scan = Make("ScanAnimation", arGui.holder, typeof(MeshRenderer), typeof(AnimatedTextureUV));
		// The material is made from the shader found by name, and gets the name "scan".
		scan.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { name = "scan" };
		PositionTweener hint = Make("Hint", arGui.holder, typeof(RectTransform), typeof(PositionTweener)).GetComponent<PositionTweener>();
		// The hint moves from y −1200 to y −800, 400 units upward.
		hint.StartPos = new Vector3(0f, -1200f, 0f);
		hint.EndPos = new Vector3(0f, -800f, 0f);

		// The frame is sized against the gallery's scroll panel.
		Make("GalleryFrame", gallery.galleryPanel, typeof(AspectRatioFitter), typeof(ConstrainDimensions))
			.GetComponent<ConstrainDimensions>().constrainTo = gallery.galleryScrollPanel;
	}

	// ================================================================ AR sections

	static T Section<T>(string name, GameObject parent, TakePosterPhotoGUIController screen) where T : ARPhotoController
	{
		T section = Add<T>(name, parent);
		// Minifig and Santa get the same arGui here, so both sections drive one screen.
		section.guiController = screen;
		return section;
	}

	/// <summary>What ties the Santa section to the pick-camera screen: its pack's download button.</summary>
	static void LinkSections(MasterController master, PickCameraModeGUIController pickGui)
	{
		ARAssetDownload santaDownload = pickGui.DownloadSanta;
		// Walks the Santa characters in list order. Characters without a loader, and packs bundled
		// with the app, are skipped.
		foreach (ARCharacter character in master.makeAWishController.characters)
		{
			ARAssetLoader loader = character.GetComponent<ARAssetLoader>();
			if (loader == null || loader.BundledWithApp)
			{
				continue;
			}
			if (santaDownload.loader == null)
			{
				// The first downloadable loader in the list becomes the button's loader, and later
				// ones do not replace it.
				santaDownload.loader = loader;
			}
			// A wish character is linked only when its loader is the one chosen. For example, with
			// B on loader L1 and C a wish character on L2, the button takes L1 and C stays
			// unlinked. A character that already has a download keeps it.
			if (character is WishARCharacter wish && wish.ARAssetDownload == null && santaDownload.loader == loader)
			{
				wish.ARAssetDownload = santaDownload;
			}
		}
		if (santaDownload.loader == null)
		{
			// When the Santa section has no downloadable pack, this only warns; the button's
			// download keeps a null loader.
			Debug.LogWarning("Scene: no downloadable pack in the Santa section for the pick-camera download button");
		}
	}
}

/// <summary>A button's click handler as the scene file holds it: the script and the method that a tap calls.</summary>
public class ClickHandler : MonoBehaviour
{
	/// <summary>
	/// Player.Press takes the button to belong to a method when this is the pressed component
	/// itself.
	/// </summary>
	public Component target;
	/// <summary>
	/// Must equal the reflected method's Name exactly.
	/// </summary>
	public string method;
}
