using UnityEngine;

public class VideoGalleryContent : MediaGalleryContent {

	/// <summary>
	/// The poster frame saved with the video ("_VIDEO_FULL.jpg").
	/// </summary>
	public string fullScreenPath;

	/// <summary>
	/// Video entries show their poster frame full screen, not the movie file.
	/// </summary>
	public override string GetFullPosterPath() {
		return fullScreenPath;
	}

}
