// Stand-in helper for the Unity engine (UnityEngine), host side: clears the static state of the engine
// parts beyond the core (audio listener, active render target, shader globals, registered bundle
// prefabs, last movie, screen buffer, Everyplay's listeners, the native alert) for Engine.Reset.
namespace UnityEngine
{
	internal static class EngineParts
	{
		internal static void Reset()
		{
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			RenderTexture.active = null;
			Shader.ClearGlobals();
			AssetBundle.ClearPrefabs();
			Handheld.ClearLastMovie();
			ScreenBuffer.Paint(ScreenBuffer.DefaultColor);
			Everyplay.Reset();
			AndroidPlugins.NativeAlert.LastAlert = null;
			AndroidPlugins.NativeAlert.Blocking = false;
		}
	}
}
