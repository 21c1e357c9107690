// Stand-in helper for the Unity engine (UnityEngine), host side: clears the static state of the engine
// parts beyond the core (audio listener, active render target, shader globals, registered bundle
// prefabs, last movie, Everyplay's listeners, the native alert, Vuforia) for Engine.Reset.
namespace UnityEngine
{
	internal static class EngineParts
	{
		internal static void Reset()
		{
			AudioListener.volume = 1f;
			RenderTexture.active = null;
			Shader.ClearGlobals();
			AssetBundle.ClearPrefabs();
			Handheld.ClearLastMovie();
			Everyplay.Reset();
			AndroidPlugins.NativeAlert.Reset();
			Vuforia.VuforiaManager.ResetAll();
		}
	}
}
