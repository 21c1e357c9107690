using System;
using UnityEngine;

/// <summary>
/// One power page of the Nexo selector (made by NexoGUIController): it is the scroller's selection
/// while centred, and its download button raises Evt_ClickedDownload.
/// </summary>
public class SelectableNexoPower : SelectableAsset
{
	[HideInInspector] public string Name;
	[HideInInspector] public string TextureName;
	[HideInInspector] public byte[] TextureBytes;
	[HideInInspector] public ARCharacter Holder;
	[HideInInspector] public Texture2DPool TexturePool;
	[HideInInspector] public ScrollView Scroller;
	public DownloadView DownloadView;

	public event Action<SelectableNexoPower> Evt_ClickedDownload = delegate { };

	public bool IsDownloaded { get; private set; }

	void Start()
	{
		this.Scroller.SubscribeToScrollingEvent(this.gameObject, this.OnScroll);
	}

	/// <summary>t is this page's distance from the centre, in pages.</summary>
	private void OnScroll(float t)
	{
		if (t < 0.5f)
		{
			this.Scroller.selected = this.transform;
		}
		else if (this.Scroller.selected == this.transform)
		{
			this.Scroller.selected = null;
		}
	}

	/// <summary>A power bundled with the app (or without a pack) stays downloaded.</summary>
	public override void SetDownloaded(bool yesNo)
	{
		ARAssetLoader loader = this.Holder.loader;
		this.IsDownloaded = yesNo || loader == null || loader.BundledWithApp;
	}

	public override void FinishedDownloading()
	{
		this.IsDownloaded = true;
	}

	public void PressedDownload()
	{
		this.Evt_ClickedDownload(this);
	}
}
