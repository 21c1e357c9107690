/*
 * Returns mediaPath unchanged as the full poster path for gallery content.
 */
using UnityEngine;

public class PhotoGalleryContent : MediaGalleryContent {

    public override string GetFullPosterPath() {
        return mediaPath;
    }

}
