using UnityEngine;

/// <summary>
/// An extra camera kept disabled except for the single frame in which a thumbnail is captured into
/// renderTex.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ScreenGrabber : MonoBehaviour {

    public Camera ArCamera;
    bool ShouldTakeThumbnail = false;
    Texture2D thumbnailTex = null;
    System.Action<Texture2D> thumbnailCallback = null;
    RenderTexture renderTex;

    public void Awake() {
        GetComponent<Camera>().enabled = false;
        // The render texture is sized to the screen at Awake; a later resolution change is not
        // reflected in it.
        renderTex = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
    }

    public void OnDestroy() {
        Destroy(renderTex);
    }

    public void OnPreCull() {
        if (ShouldTakeThumbnail) {
            // Copies the AR camera projection just before culling so the thumbnail matches what
            // the AR view shows.
            GetComponent<Camera>().projectionMatrix = ArCamera.projectionMatrix;
            GetComponent<Camera>().targetTexture = renderTex;
        }
    }


    // Grab our screen after we render for our thumbnail
    public void OnPostRender() {
        if (ShouldTakeThumbnail) {
            // Save render texture to restore after taking our screenshot
            RenderTexture oldRT = RenderTexture.active;
            // Read from our render texture
            RenderTexture.active = renderTex;

            // Copy the pixels into the thumbnail texture
            thumbnailTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

            // Clean up RT
            RenderTexture.active = null;

            // Pass back to whomever requested the thumbnail
            thumbnailCallback(thumbnailTex);
            // Clean up our helper vars
            thumbnailTex = null;
            thumbnailCallback = null;
            ShouldTakeThumbnail = false;

            RenderTexture.active = oldRT;
        }
        // The camera disables itself after each render, so one request yields one frame.
        GetComponent<Camera>().enabled = false;
    }

    public void TakeThumbnailOnPostRender(Texture2D thumbnailTexture, System.Action<Texture2D> callback) {
        thumbnailTex = thumbnailTexture;
        thumbnailCallback = callback;
        ShouldTakeThumbnail = true;
        // Enabling the camera makes it render next frame; the callback then runs from
        // OnPostRender.
        GetComponent<Camera>().enabled = true;
    }
}
