using UnityEngine;

/// <summary>
/// Hosts coroutines on an always-active object, so they keep running while the object that asked
/// for them is inactive.
/// </summary>
public class CoroutineService : Service<CoroutineService>
{
	protected override void InitService()
	{
	}
}
