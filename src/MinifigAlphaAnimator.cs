/*
 * Publishes MinifigAlpha every frame as the global shader float _MinifigAlpha, so animating the
 * field changes every shader that reads it.
 */
using UnityEngine;

public class MinifigAlphaAnimator : MonoBehaviour
{
	public float MinifigAlpha = 1.0f;

	public void Update()
	{
		Shader.SetGlobalFloat("_MinifigAlpha", MinifigAlpha);
	}
}
