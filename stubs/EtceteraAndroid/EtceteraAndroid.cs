// Stand-in for the Etcetera Android plugin (store review dialog, device gallery): the review dialog is
// printed and recorded; images are copied into the device-gallery folder of the NativeShare stand-in.
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
	/// <summary>The last review dialog shown, as "title: message".</summary>
	public static string LastReview { get; set; }

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		LastReview = title + ": " + message;
		Debug.Log("REVIEW DIALOG: " + LastReview);
	}

	public static bool saveImageToGallery(string pathToPhoto, string title)
	{
		if (!File.Exists(pathToPhoto)) return false;
		string target = AndroidPlugins.NativeShare.NewGalleryPath(title + "_", Path.GetExtension(pathToPhoto));
		File.Copy(pathToPhoto, target);
		return true;
	}
}
