/*
 * Each frame copies the width-to-height ratio of the constrainTo panel into the required
 * AspectRatioFitter, so this object keeps that panel's proportions.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AspectRatioFitter))]
public class ConstrainDimensions : MonoBehaviour {
	#region Private data members

	private AspectRatioFitter _aspectFitter;

	#endregion

	#region Public data members

	public UIPanel constrainTo;

	#endregion

	#region UnityEngine overrides

	private void Start()
	{
		this._aspectFitter = this.GetComponent<AspectRatioFitter>();
	}

	void Update ()
	{
		this._aspectFitter.aspectRatio = constrainTo.width / constrainTo.height;
	}

	#endregion
}
