using UnityEngine;

/// <summary>
/// The page after the last Nexo power: one button downloads every pack not downloaded yet, then
/// the combined progress shows; once all are downloaded it shows nothing.
/// </summary>
public class DownloadAllView : MonoBehaviour
{
	public GameObject downloadAllButton;
	public GameObject progressHolder;
	public UILabel progressLabel;
	/// <summary>Stretched back from this page over the power pages (see UpdateWidth).</summary>
	public UIWidget background;

	[HideInInspector]
	public ARAssetDownload[] downloadables = new ARAssetDownload[0];

	void Update()
	{
		bool allDownloaded = true;
		bool transferring = false;
		float progress = 0f;
		foreach (ARAssetDownload download in this.downloadables)
		{
			string url = download.loader.GetAssetUrl();
			NativeDownload.Status status = NativeDownload.GetStatus(url);
			if (status == NativeDownload.Status.Queued || status == NativeDownload.Status.Downloading)
			{
				transferring = true;
				progress += Mathf.Clamp01(NativeDownload.GetProgress(url));
			}
			else if (status != NativeDownload.Status.None)
			{
				progress += 1f;
			}
			if (!download.IsDownloaded())
				allDownloaded = false;
		}

		this.downloadAllButton.SetActive(!allDownloaded && !transferring);
		this.progressHolder.SetActive(transferring);
		if (transferring)
			this.progressLabel.text = Mathf.RoundToInt(progress * 100f / this.downloadables.Length) + "%";
	}

	public void PressedDownloadAll()
	{
		foreach (ARAssetDownload download in this.downloadables)
		{
			if (!download.IsDownloaded())
				download.StartDownloadIfAble();
		}
	}

	/// <summary>
	/// offset is minus this page's x (0 or less): the background then spans from the first page
	/// (at offset, in this page's space) to this one.
	/// </summary>
	public void UpdateWidth(float offset)
	{
		this.background.width = Mathf.RoundToInt(-offset);
		Vector3 pos = this.background.transform.localPosition;
		this.background.transform.localPosition = new Vector3(offset / 2f, pos.y, pos.z);
	}
}
