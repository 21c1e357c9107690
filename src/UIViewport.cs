/*
 * Fits this camera's viewport to the screen-space box between two world-space markers, as seen by
 * a source camera that defaults to the main camera. The fit is recomputed every LateUpdate, and
 * this camera is disabled while the top-left marker is inactive.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;

    void Start()
    {
        mCam = GetComponent<Camera>();
        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }

    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            if (topLeft.gameObject.activeInHierarchy)
            {
                Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.transform.position);
                Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.transform.position);
                // Pixels are normalised to 0–1 viewport units. For example, on a 1000×500 screen
                // with tl at (100, 400) and br at (300, 100), the rect is x 0.1, y 0.2, width 0.2,
                // height 0.6.
                Rect rect = new Rect(
                    tl.x / Screen.width,
                    br.y / Screen.height,
                    (br.x - tl.x) / Screen.width,
                    (tl.y - br.y) / Screen.height);

                // Orthographic size scales with the rect's height, so a height of 0.6 with
                // fullSize 1 gives a size of 0.6.
                float size = fullSize * rect.height;

                if (rect != mCam.rect)
                    mCam.rect = rect;
                if (mCam.orthographicSize != size)
                    mCam.orthographicSize = size;
                mCam.enabled = true;
            }
            else
            {
                mCam.enabled = false;
            }
        }
    }
}
