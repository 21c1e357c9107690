using UnityEngine;

/// <summary>
/// Shows the state of one pack's download, set every frame by its ARAssetDownload, which sits on
/// this object or a parent: the download button (or, after a cancel, the restart button), progress
/// with the cancel button, the install button, the installing look; nothing once installed. Its
/// buttons forward to that ARAssetDownload.
/// </summary>
public class DownloadView : MonoBehaviour
{
	public GameObject downloadButton;
	public GameObject restartButton;
	public GameObject cancelButton;
	public GameObject installButton;
	public GameObject progressHolder;
	public UILabel progressLabel;
	public GameObject installingHolder;

	/// <summary>Set by a cancel or an interrupted download: None then offers a restart.</summary>
	[HideInInspector]
	public bool hasCanceled;

	/// <summary>progress runs from 0 to 1.</summary>
	public void SetStatus(NativeDownload.Status status, float progress)
	{
		// A finished transfer clears the cancel, so a later None (the pack deleted) offers a fresh
		// download. Queued or Downloading keep it: the plugin may still report them for a frame
		// after a cancel.
		if (status >= NativeDownload.Status.Downloaded)
			this.hasCanceled = false;

		bool transferring = status == NativeDownload.Status.Queued || status == NativeDownload.Status.Downloading;

		this.downloadButton.SetActive(status == NativeDownload.Status.None && !this.hasCanceled);
		this.restartButton.SetActive(status == NativeDownload.Status.None && this.hasCanceled);
		this.progressHolder.SetActive(transferring);
		this.cancelButton.SetActive(transferring);
		this.installButton.SetActive(status == NativeDownload.Status.Downloaded);
		this.installingHolder.SetActive(status == NativeDownload.Status.Installing);

		if (transferring)
			this.progressLabel.text = Mathf.RoundToInt(Mathf.Clamp01(progress) * 100f) + "%";
	}

	public void PressedDownload()
	{
		this.GetDownload().PressedDownload();
	}

	public void PressedInstall()
	{
		this.GetDownload().PressedInstall();
	}

	public void PressedRestart()
	{
		this.GetDownload().PressedRestart();
	}

	public void PressedCancel()
	{
		this.GetDownload().PressedCancel();
	}

	private ARAssetDownload GetDownload()
	{
		return this.GetComponentInParent<ARAssetDownload>();
	}
}
