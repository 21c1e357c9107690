/*
 * Builds a horizontal power selector at start-up, one instantiated button per entry in the
 * controller's NexoPowers, followed by a download-all area placed after the last page. Tracking
 * events then drive the selector, the countdown timer and the outline buttons. Losing tracking
 * pauses the countdown and closes the selector. Finding tracking resumes the countdown only for
 * the character the play button started. Picking a power hands its ARCharacter holder to the
 * controller, and Update enables the select button only while the selected power is downloaded.
 */
using System.Collections.Generic;
using UnityEngine;
using MarkerlessAR.ImageRecognition;
using Spine;

public class NexoGUIController : TakePosterPhotoGUIController
{
	public Animator PowerSelectAnimator;
	public GameObject PowerPrefab;
	public Transform SelectorHolder;
	public DownloadAllView DownloadAllView;
	public ScrollView Scroller;

	public Texture2DPool TexturePool;

	protected void Start() {
		RebuildPowerSelectScroller();
	}

	public override void OnTrackingFound ()
	{
		base.OnTrackingFound ();

		// Resumes only when the timer's character is non-null and is the one currently selected.
		// OpenCharacterSelection clears the timer's character, so after reopening the selector no
		// countdown resumes until PlayButtonPressed assigns it again.
		if( countdownTimer.character == GetController().selectedCharacter && countdownTimer.character != null && !countdownTimer.character.needsToResetAnimation )
		{
			ShowCountdown();
			countdownTimer.ResumeTimer();
		}

		// never show select button automatically... always manual
		this.outlineController.HandleTrackingFound(null);
	}

	public void RebuildPowerSelectScroller()
    {
        // GetController returns an ARPhotoController. If nexoController is not a NexoController,
        // the cast yields null and the method does nothing.
        var nexoController = GetController() as NexoController;

        if (!nexoController)
        {
            return;
        }

        List<ARAssetDownload> downloadingAssets = new List<ARAssetDownload>();
        for (int i = 0; i < nexoController.NexoPowers.Length; i++)
        {
            GameObject power = GameObject.Instantiate(PowerPrefab);
            power.transform.parent = Scroller.transform;
            power.name = "Power_" + nexoController.NexoPowers[i].Name;
            SelectableNexoPower scrollable = power.GetComponent<SelectableNexoPower>();
            scrollable.Name = nexoController.NexoPowers[i].Name;
            scrollable.TextureName = nexoController.NexoPowers[i].TextureName;
            // Each power gets its own buffer of four bytes per pixel of the pool's texture size;
            // for example, 256 by 256 gives 262144 bytes.
            scrollable.TextureBytes = new byte[TexturePool.width * TexturePool.height * 4];
            scrollable.Holder = nexoController.NexoPowers[i].PowerHolder.GetComponent<ARCharacter>();
            scrollable.Holder.scrollAsset = scrollable;
            scrollable.Holder.GuiController = this;

            scrollable.TexturePool = TexturePool;
            scrollable.Evt_ClickedDownload += PowerDownloadButtonClicked;

            scrollable.Scroller = Scroller;
            
            // Each button sits one page to the right of the previous one; with a pageSize of 200
            // the third power is at x = 400.
            power.transform.localPosition = new Vector3(i * this.Scroller.pageSize, 0, 0);

            ARAssetLoader loader = nexoController.NexoPowers[i].PowerHolder.GetComponent<ARAssetLoader>();
            // Only powers not bundled with the app go into the download-all list. Bundled ones
            // lose their download component and view, and SetDownloaded below marks them
            // downloaded at once.
            if (!loader.BundledWithApp)
            {
                ARAssetDownload download = power.GetComponent<ARAssetDownload>();
                download.loader = loader;
                download.asset = scrollable;
                downloadingAssets.Add(download);
            }
            else
            {
                // assets are already downloaded so we can rip out the download component
                GameObject.Destroy(power.GetComponent<ARAssetDownload>());
                GameObject.Destroy(scrollable.DownloadView.gameObject);
                scrollable.DownloadView = null;
            }
            scrollable.SetDownloaded(loader.BundledWithApp);
        }

        this.DownloadAllView.downloadables = downloadingAssets.ToArray();
        this.DownloadAllView.gameObject.SetActive(true);

        // With 3 powers and a pageSize of 200 the offset is 600. The download-all view then sits
        // at x = 600 and its width is updated with -600. The scroller may move between -600 and 0,
        // and SelectorHolder is placed at (-600, 0, 0).
        float downloadAreaOffset = nexoController.NexoPowers.Length * this.Scroller.pageSize;

        this.DownloadAllView.transform.localPosition = new Vector3(downloadAreaOffset, 0, 0);
        this.DownloadAllView.UpdateWidth(-downloadAreaOffset);

        Scroller.xRange = new Vector2(-downloadAreaOffset, 0);

        Vector2 selectorAreaOffset = Scroller.xRange;
        this.SelectorHolder.transform.localPosition = selectorAreaOffset;
    }

	void PowerDownloadButtonClicked(SelectableNexoPower power)
	{
		power.GetComponent<ARAssetDownload>().PressedDownload();
	}


	// SCROLLING STUFF

	public override void OpenCharacterSelection(ARCharacter powerToScrollTo = null)
	{
		Scroller.gameObject.SetActive(true);

		PowerSelectAnimator.SetBool("ShowCharacterSelect", true);
		HideBothButtons();
		StopRecording(true);
		videoToggle.SetEnabled(false);
		countdownTimer.character = null;
		outlineController.ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.SELECT);

		if(powerToScrollTo != null)
		{
			var powerButtons = SelectorHolder.GetComponentsInChildren<SelectableNexoPower>();
			foreach(var power in powerButtons)
			{
				if(power.Holder == powerToScrollTo)
				{
					// Buttons were placed at positive multiples of pageSize, so the negated x
					// falls inside the scroller's xRange of (-offset, 0).
					Scroller.SetX(-power.transform.localPosition.x);
					break;
				}
			}
		}
		
	}

	public override void CloseCharacterSelection ()
	{
		PowerSelectAnimator.SetBool("ShowCharacterSelect", false);
	}

	public void SelectPower()
	{
		if( Scroller.selected != null )
		{
			Service<AudioService>.I.PlayButtonClick();
			SelectableNexoPower power = Scroller.selected.GetComponent<SelectableNexoPower>();
			GetController().SetSelectedCharacter( power.Holder );

			CloseCharacterSelection();

		}
	}

	public override void TakePhoto ()
	{
		GetController().LogPhotoEvent();
		base.TakePhoto ();
	}

	public override void OnTrackingLost ()
	{
		base.OnTrackingLost ();

		HideCountdown();

		countdownTimer.PauseTimer();

		// always force select button
		outlineController.HandleTrgTrackingLost(null);

		PowerSelectAnimator.SetBool("ShowCharacterSelect", false);
	}

	public override void PlayButtonPressed()
	{
		base.PlayButtonPressed ();

		GetController().NotifySelectedTimerStarted();
		
		countdownTimer.character = GetController().selectedCharacter;

		GetController().ActivateCharacter(GetController().selectedCharacter);
	}

	public override void TimerFinished ()
	{
		base.TimerFinished ();

		GetController().StartPosesOnSelected();
	}


	public override ARPhotoController GetController()
	{
		return MySingleton<MasterController>.instance.nexoController;
	}

	void Update()
	{
		ButtonCrossFade button = outlineController.selectButton.GetComponent<ButtonCrossFade>();
		if( Scroller.selected != null )
		{
			SelectableNexoPower power = Scroller.selected.GetComponent<SelectableNexoPower>();
			if( power != null )
			{
				// If the selected object has no SelectableNexoPower, the button keeps whatever
				// state it already had.
				button.Enabled = power.IsDownloaded;
			}
		}
		else
		{
			button.Enabled = false;
		}
	}
}
