using UnityEngine;

/// <summary>
/// One character page of the character selector, a child of its ScrollView: it is the scroller's
/// selection while centred, and shows its content only while within a page of the centre (Unload
/// hides it until the page comes near again).
/// </summary>
public class SelectableMinifig : SelectableAsset
{
	public ARCharacter character;
	public GameObject content;

	/// <summary>True for a pack bundled with the app, else once its pack is installed.</summary>
	public bool isDownloaded;

	private ScrollView scroller;
	private bool loaded;

	void Start()
	{
		if (this.IsBundled())
			this.isDownloaded = true;

		this.scroller = this.GetComponentInParent<ScrollView>();
		this.scroller.SubscribeToScrollingEvent(this.gameObject, this.OnScroll);
	}

	/// <summary>t is this page's distance from the centre, in pages.</summary>
	private void OnScroll(float t)
	{
		if (t < 0.5f)
		{
			this.scroller.selected = this.transform;
		}
		else if (this.scroller.selected == this.transform)
		{
			this.scroller.selected = null;
		}

		if (t < 1.5f && !this.loaded)
			this.Load();
	}

	public override void SetDownloaded(bool yesNo)
	{
		this.isDownloaded = yesNo || this.IsBundled();
	}

	public override void FinishedDownloading()
	{
		this.isDownloaded = true;
	}

	public override void Load()
	{
		this.loaded = true;
		this.content.SetActive(true);
	}

	public override void Unload()
	{
		this.loaded = false;
		this.content.SetActive(false);
	}

	private bool IsBundled()
	{
		return this.character.loader == null || this.character.loader.BundledWithApp;
	}
}
