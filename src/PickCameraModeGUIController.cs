/*
 * Drives the camera-mode picker. The AR button enters the Santa or AR photo state depending on the
 * master controller's mode, and the non-AR button enters the non-AR state. SetSantaMode lays out
 * the poster, instruction label and buttons for either mode. In Santa mode it shows a download
 * button in place of scan-now until the Santa asset is downloaded, and the download-finished
 * handler performs the same swap.
 */
using UnityEngine;

public class PickCameraModeGUIController : GUIModuleBaseController
{
    public Texture PreScanPosters;
    public Texture SantaPoster;
    public UITexture PosterTexture;
    public string NormalInstructionLocalizationKey;
    public string SantaInstructionLocalizationKey;
    public McDUILocalize InstructionLabel;
    public GameObject NotInStoreButton;
    public Transform ScanNowButton;
    public ARAssetDownload DownloadSanta;

    public void PressedARButton()
    {
        // IsSantaMode is read at press time, so the same button can lead to different states.
        MySingleton<MasterController>.instance.ChangeState(
            MySingleton<MasterController>.instance.IsSantaMode ?
            AppState.Santa :
            AppState.ARPhoto
            );
    }

    public void PressedNonARButton()
    {
        MySingleton<MasterController>.instance.ChangeState(AppState.NonARPhoto);
    }

    public void Start()
    {
        // Subscribed once in Start. When the download finishes, the scan-now button replaces the
        // download button without calling SetSantaMode again.
        this.DownloadSanta.Evt_DownloadFinished += () =>
        {
            ShowDownloadButton(false);
            ShowScanNowButton(true);
        };
    }

    public void SetSantaMode(bool isSantaMode)
    {
        if (isSantaMode)
        {
            this.PosterTexture.mainTexture = this.SantaPoster;
            this.PosterTexture.SetDimensions(495, 638);
            // Positions are copied, edited on x and y only and written back, so z keeps its
            // current value.
            Vector3 newPosition = this.PosterTexture.gameObject.transform.localPosition;
            newPosition.x = -28;
            newPosition.y = 40;
            this.PosterTexture.gameObject.transform.localPosition = newPosition;
            this.InstructionLabel.key = this.SantaInstructionLocalizationKey;
            newPosition = this.InstructionLabel.gameObject.transform.localPosition;
            newPosition.y = 480;
            this.InstructionLabel.gameObject.transform.localPosition = newPosition;
            newPosition = this.ScanNowButton.localPosition;
            newPosition.y = -420;
            ScanNowButton.localPosition = newPosition;
            newPosition = this.DownloadSanta.transform.localPosition;
            newPosition.y = 84;
            this.DownloadSanta.transform.localPosition = newPosition;
            this.NotInStoreButton.SetActive(false);

            // Already downloaded content shows scan-now at once; otherwise only the download
            // button is offered.
            bool ready = this.DownloadSanta.IsDownloaded();
            ShowDownloadButton(!ready);
            ShowScanNowButton(ready);
        }
        else
        {
            // Normal mode leaves the download button where Santa mode placed it, because the
            // button is hidden here.
            this.PosterTexture.mainTexture = this.PreScanPosters;
            this.PosterTexture.SetDimensions(698, 375);
            Vector3 newPosition = this.PosterTexture.gameObject.transform.localPosition;
            newPosition.x = -8;
            newPosition.y = 214;
            this.PosterTexture.gameObject.transform.localPosition = newPosition;
            this.InstructionLabel.key = this.NormalInstructionLocalizationKey;
            newPosition = this.InstructionLabel.gameObject.transform.localPosition;
            newPosition.y = -96;
            this.InstructionLabel.gameObject.transform.localPosition = newPosition;
            newPosition = this.ScanNowButton.localPosition;
            newPosition.y = -312;
            this.ScanNowButton.localPosition = newPosition;
            // The not-in-store button appears only in normal mode.
            this.NotInStoreButton.SetActive(true);
            ShowDownloadButton(false);
            ShowScanNowButton(true);
        }
    }

    public void ShowDownloadButton(bool yesNo)
    {
        this.DownloadSanta.gameObject.SetActive(yesNo);
    }

    public void ShowScanNowButton(bool yesNo)
    {
        this.ScanNowButton.gameObject.SetActive(yesNo);
    }
}
