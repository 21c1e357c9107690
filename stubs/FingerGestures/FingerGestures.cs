// Stand-in for the FingerGestures library (touch gesture recognisers): only the drag, made by the
// host with FingerGestures.SimulateDrag; the object's DragRecognizer then sends its message (OnDrag by
// default) with a DragGesture to the object's scripts, one phase per frame, as the recogniser does.
using UnityEngine;

public static class FingerGestures
{
	public class Finger
	{
		public int Index { get; private set; }

		public Finger(int index)
		{
			this.Index = index;
		}
	}

	/// <summary>
	/// Host entry: one finger drags across target by dx (screen pixels) through its enabled
	/// DragRecognizer. Over the next frames it sends Started (no move yet), then `steps` Updated
	/// (an equal share of dx each, TotalMove growing to dx), then Ended (the finger rests before
	/// it lifts, so DeltaMove is zero): steps + 2 frames in all. False when target has no enabled
	/// recogniser.
	/// </summary>
	public static bool SimulateDrag(GameObject target, float dx, int steps)
	{
		DragRecognizer recognizer = target.GetComponent<DragRecognizer>();
		if (recognizer == null || !recognizer.isActiveAndEnabled)
			return false;
		recognizer.BeginDrag(new Vector2(dx, 0f), Mathf.Max(1, steps));
		return true;
	}
}

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class DragGesture
{
	public ContinuousGesturePhase Phase { get; internal set; }
	/// <summary>Move since the drag started, in screen pixels.</summary>
	public Vector2 TotalMove { get; internal set; }
	/// <summary>Move since the previous event.</summary>
	public Vector2 DeltaMove { get; internal set; }
	public FingerGestures.Finger[] Fingers { get; internal set; }
}

public class DragRecognizer : MonoBehaviour
{
	/// <summary>The message sent to this object's scripts (the scrollers use "OnDragging").</summary>
	public string EventMessageName = "OnDrag";

	int frame = -1;
	int steps;
	Vector2 move;

	internal void BeginDrag(Vector2 move, int steps)
	{
		this.move = move;
		this.steps = steps;
		this.frame = 0;
	}

	void Update()
	{
		if (this.frame < 0)
			return;
		DragGesture gesture = new DragGesture();
		gesture.Fingers = new FingerGestures.Finger[] { new FingerGestures.Finger(0) };
		Vector2 step = this.move / this.steps;
		if (this.frame == 0)
		{
			gesture.Phase = ContinuousGesturePhase.Started;
		}
		else if (this.frame <= this.steps)
		{
			gesture.Phase = ContinuousGesturePhase.Updated;
			gesture.TotalMove = step * this.frame;
			gesture.DeltaMove = step;
		}
		else
		{
			gesture.Phase = ContinuousGesturePhase.Ended;
			gesture.TotalMove = this.move;
		}
		this.frame = gesture.Phase == ContinuousGesturePhase.Ended ? -1 : this.frame + 1;
		this.gameObject.SendMessage(this.EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
	}
}
