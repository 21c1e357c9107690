/*
 * Swipeable catalog. The pages are children of movingHolder, and showing page i means moving the
 * holder to minus that page's local x. Arrow presses and finger drags both end in GoNext,
 * GoPrevious or GoCurrent. Each of these settles the index, refreshes the arrows and starts an
 * iTween move. screenScale converts drag distances from pixels into the 2048-tall reference space.
 */
using UnityEngine;
using PowerUI;

public class CatalogGUIController : GUIModuleBaseController {

	public GameObject[] allCatalogPages;
	public GameObject leftButton;
	public GameObject rightButton;
	public Transform movingHolder;

	public float originX;
	public float screenScale;
	public float screenFixedWidth;
	public float imageDistance;
	private int dragFingerIndex = -1;
	private bool isAnimating;
	public int currentIndex;
	protected int firstPage;
	protected int lastPage;


	void Start(){
		imageDistance = 1536f;
		screenScale = Screen.height / 2048f;
		screenFixedWidth = Screen.width / screenScale;
		// firstPage is never assigned in this class, so it stays 0.
		lastPage = allCatalogPages.Length - 1;
	}
	public override void TransitionOn(){
		base.TransitionOnFromUnderneath();
		// Only the index is reset here; the holder is not moved.
		currentIndex = 0;
		DisplayArrowButtons();
	}

	public override void TransitionOff() {
		TransitionOffToUnderneath();
	}

	public override void AfterAnimateOn() {
		base.AfterAnimateOn();
		foreach (GameObject page in allCatalogPages) {
			page.SetActive(true);
		}
	}

	public void PressedClose(){
		MySingleton<MasterController>.instance.ChangeState(AppState.AppStart);
	}

	public void PressedRight(){
		GoNext();
	}

	public void PressedLeft(){
		GoPrevious();
	}

	void OnDrag(DragGesture gesture)
	{
		if (!holder.activeInHierarchy)
			return;

		FingerGestures.Finger finger = gesture.Fingers[0];

		if (gesture.Phase == ContinuousGesturePhase.Started)
		{
			iTween.Stop(movingHolder.gameObject);
			dragFingerIndex = finger.Index;
			originX = movingHolder.localPosition.x;
		}
		else if (finger.Index != dragFingerIndex)
		{
			// A different finger interrupts the drag, which is then finished as if it had ended.
			AutoAnimate(movingHolder.localPosition.x - originX);
			dragFingerIndex = -1;
		}
		else
		{

			if (gesture.Phase == ContinuousGesturePhase.Updated)
			{
				// Dividing by screenScale turns pixel movement into holder units.
				movingHolder.localPosition = new Vector3(originX + gesture.TotalMove.x / screenScale, 0, 0);
			}
			else if (gesture.Phase == ContinuousGesturePhase.Ended)
			{
				AutoAnimate(movingHolder.localPosition.x - originX);
				dragFingerIndex = -1;
			}
		}
	}

	internal void DisplayArrowButtons() {
		leftButton.SetActive(currentIndex > firstPage);
		rightButton.SetActive(currentIndex < lastPage);
	}

	private void BeginAnimating(float destinationX)
	{
		Debug.Log("going to: " + destinationX);
		float originalX = movingHolder.localPosition.x;
		float realDist = destinationX - originalX;
		float percentOfDist = Mathf.Abs(realDist) / imageDistance;
		// The tween time is the distance divided by imageDistance, clamped to 0.3–1 and multiplied
		// by 0.45, so it lies between 0.135 and 0.45 s. A distance of 768 gives 0.225 s.
		percentOfDist = Mathf.Clamp(percentOfDist, 0.3f, 1) * 0.45f;
		// When the tween completes, LoadAfterAnimate is called on this object.
		iTween.MoveTo(movingHolder.gameObject, iTween.Hash("name", "AutoAnimate", "position", new Vector3 (-destinationX, 0, 0), "islocal", true, "time", percentOfDist, "easetype", easeType, "oncompletetarget", gameObject, "oncomplete", "LoadAfterAnimate"));
	}

	public virtual void GoNext()
	{
		// Going past the last page springs back to the current one.
		if (currentIndex + 1 > lastPage)
		{
			Debug.LogWarning("tring to go past the last page!");
			GoCurrent();
			return;
		}
		currentIndex = currentIndex + 1;
		Debug.Log("Going next to: " + currentIndex);
		DisplayArrowButtons();
		BeginAnimating(allCatalogPages[currentIndex].transform.localPosition.x);
	}

	public void SnapToIndex(int index) {
		// Jumps without a tween and clamps the index to a valid page.
		currentIndex = Mathf.Clamp(index, 0, allCatalogPages.Length - 1);
		float destinationX = allCatalogPages[currentIndex].transform.localPosition.x;
		movingHolder.transform.localPosition = new Vector3(-destinationX, 0, 0);
	}

	public bool IsAnimating()
	{
		return isAnimating;
	}

	private void GoCurrent()
	{
		currentIndex = Mathf.Clamp(currentIndex, 0, allCatalogPages.Length - 1);
		Debug.Log("Going current to: " + currentIndex);
		DisplayArrowButtons();
		BeginAnimating(allCatalogPages[currentIndex].transform.localPosition.x);
	}

	private void GoPrevious()
	{
		if (currentIndex - 1 < firstPage)
		{
			Debug.LogWarning("tring to go past the first page!");
			GoCurrent();
			return;
		}
		currentIndex = currentIndex - 1;
		Debug.Log("Going previous to: " + currentIndex);
		DisplayArrowButtons();
		BeginAnimating(allCatalogPages[currentIndex].transform.localPosition.x);
	}

	private void AutoAnimate(float deltaX)
	{
		Debug.Log("AutoAnimating: " + deltaX + " versus " + Screen.width / screenScale * 0.4f);

		// The threshold is a fifth of the screen width in reference units: 307.2 on a 1536x2048
		// screen. A drag right past it goes back a page and a drag left past it goes forward. A
		// shorter drag, or a drag past either end, snaps back.
		if (deltaX > Screen.width / screenScale * 0.2f)
		{
			if (currentIndex > firstPage)
			{
				GoPrevious();
			}
			else
			{
				GoCurrent();
			}
		}
		else if (deltaX <= Screen.width / screenScale * 0.2f && deltaX >= -Screen.width / screenScale * 0.2f)
		{
			GoCurrent();
		}
		else if (deltaX < -Screen.width / screenScale * 0.2f)
		{
			if (currentIndex < lastPage)
			{
				GoNext();
			}
			else
			{
				GoCurrent();
			}
		}

		isAnimating = true;
	}
}
