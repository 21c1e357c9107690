/*
 * Tracks and deletes downloaded asset bundles for an AR character, acting only when a loader
 * exists, its content is not bundled with the app, and a download object is attached.
 */
using UnityEngine;
using UnityWishObjectLoader;

public class WishARCharacter : ARCharacter
{
	public ARAssetDownload ARAssetDownload = null;
	
	public override bool IsDownloaded()
	{
		// A missing loader or app-bundled content yields false.
		if (loader != null && loader.BundledWithApp == false)  
		{
			if (ARAssetDownload != null)
			{
                return ARAssetDownload.IsDownloaded();
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	public override void DeleteDownload()
	{
		if (loader != null && loader.BundledWithApp == false  && ARAssetDownload != null ) 
		{        
			// The download is cancelled either way, but the bundle is deleted only once
			// downloaded.
			if (ARAssetDownload.IsDownloaded())
			{
                ARAssetDownload.CancelDownload();
				loader.DeleteBundle();
			}
			else
			{
                ARAssetDownload.CancelDownload();
			}
		}
    }
}
