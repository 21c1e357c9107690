/*
 * Scrolls the texture's UV rect every LateUpdate to follow target's x position, moving one full
 * texture width per 256 units.
 */
using UnityEngine;

public class HorizontalTilingBackground : MonoBehaviour {

	public Transform target;
	public UITexture testTexture;

	void Start () 
	{
	}

	void Update () 
	{
	}

	void LateUpdate () 
	{
		UpdateTile();
	}

	public void UpdateTile () 
	{
		if(target != null)
		{
			float xPos = target.localPosition.x / 256f;
			xPos += 0.1f;
			testTexture.uvRect = new Rect(-xPos, testTexture.uvRect.y, 1.0f, 1.0f);
		}
	}
}
