// Stand-in for the Unity engine's Handheld (UnityEngine): full-screen movie playback prints the path
// and remembers it; nothing is shown.
using System;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		/// <summary>Host side: the path of the last movie played (null before any).</summary>
		public static string LastMoviePath { get; private set; }

		internal static void ClearLastMovie() { LastMoviePath = null; }

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			LastMoviePath = path;
			Console.WriteLine("Playing movie: " + path);
			return true;
		}
	}
}
