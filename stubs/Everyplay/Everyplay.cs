// Stand-in for the Everyplay SDK (video recording service): recording is always supported; a recording
// is a blank placeholder .mp4 in the session folder that VideoService.FindLastRecordingPath searches, and a
// thumbnail is the target texture filled with one colour. Callbacks are raised at once, on the caller's frame.
// The host calls Everyplay.HostStart() once the scene has woken (services subscribed): it raises
// ReadyForRecording(true), as the SDK does when it has initialised.
using System.IO;
using UnityEngine;

public static class Everyplay
{
	public delegate void ReadyForRecordingDelegate(bool enabled);
	public delegate void RecordingStartedDelegate();
	public delegate void RecordingStoppedDelegate();
	public delegate void ThumbnailTextureReadyDelegate(Texture2D texture, bool portrait);

	public static event ReadyForRecordingDelegate ReadyForRecording = delegate { };
	public static event RecordingStartedDelegate RecordingStarted = delegate { };
	public static event RecordingStoppedDelegate RecordingStopped = delegate { };
	public static event ThumbnailTextureReadyDelegate ThumbnailTextureReady = delegate { };

	/// <summary>Bytes of an empty MP4: a lone "ftyp" box.</summary>
	static readonly byte[] BlankMp4 = { 0, 0, 0, 24, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m',
		0, 0, 2, 0, (byte)'i', (byte)'s', (byte)'o', (byte)'m', (byte)'m', (byte)'p', (byte)'4', (byte)'1' };

	static bool ready;
	static bool recording;
	static Texture2D thumbnailTarget;

	/// <summary>Host hook: the SDK has initialised and can record (false: it reports that it cannot).</summary>
	public static void HostStart(bool canRecord = true)
	{
		ready = canRecord;
		ReadyForRecording(canRecord);
	}

	/// <summary>Host side: forgets the listeners and state of a previous scene (Engine.Reset).</summary>
	internal static void Reset()
	{
		ReadyForRecording = delegate { };
		RecordingStarted = delegate { };
		RecordingStopped = delegate { };
		ThumbnailTextureReady = delegate { };
		ready = recording = false;
		thumbnailTarget = null;
	}

	public static bool IsRecordingSupported() { return true; }

	public static bool IsReadyForRecording() { return ready; }

	public static bool IsRecording() { return recording; }

	public static void SetLowMemoryDevice(bool state) { }

	public static void StartRecording()
	{
		if (!ready || recording) return;
		recording = true;
		RecordingStarted();
	}

	/// <summary>Writes the session file (replacing the last one) before RecordingStopped is raised.</summary>
	public static void StopRecording()
	{
		if (!recording) return;
		recording = false;
		string folder = Path.Combine(Application.temporaryCachePath.Replace("/Library/Caches", "/tmp/Everyplay/session/"), "Everyplay");
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "session.mp4"), BlankMp4);
		RecordingStopped();
	}

	public static void SetThumbnailTargetTexture(Texture2D texture) { thumbnailTarget = texture; }

	public static void TakeThumbnail()
	{
		if (thumbnailTarget == null)
		{
			Debug.LogWarning("Everyplay: TakeThumbnail without a target texture");
			return;
		}
		var pixels = new Color32[thumbnailTarget.width * thumbnailTarget.height];
		System.Array.Fill(pixels, new Color32(0, 0, 0, 255));
		thumbnailTarget.SetPixels32(pixels);
		thumbnailTarget.Apply();
		ThumbnailTextureReady(thumbnailTarget, Screen.height >= Screen.width);
	}
}
