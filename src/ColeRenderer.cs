using UnityEngine;

/// <summary>
/// Holds how far the ghost effect has faded in (0 to 1) and hands it to the ghost shader as a
/// global property.
/// </summary>
public class ColeRenderer : Service<ColeRenderer>
{
	public string ghostPowerProperty = "_GhostPower";

	private float ghostPower;

	public float GhostPower
	{
		get { return this.ghostPower; }
		set
		{
			this.ghostPower = value;
			Shader.SetGlobalFloat(this.ghostPowerProperty, value);
		}
	}

	protected override void InitService()
	{
		this.GhostPower = 0.0f;
	}
}
