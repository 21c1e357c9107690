using UnityEngine;

/// <summary>
/// Spins this object about Axis (local) at RotationalVelocity degrees per second while playing.
/// </summary>
public class Rotator : MonoBehaviour
{
	public bool playing = true;
	public Vector3 Axis = Vector3.up;
	public float RotationalVelocity;

	void Update()
	{
		if (this.playing)
		{
			this.transform.Rotate(this.Axis, this.RotationalVelocity * Time.deltaTime);
		}
	}
}
