using System.Linq;
using UnityEngine;

public class NexoController : ARPhotoController
{
    /// <summary>
    /// A closer near plane than the camera's own, so nearby Nexo models are not clipped.
    /// </summary>
    private const float nexoNearClipPlane = 0.1f;

    [HideInInspector]
    public NexoPowerDescriptor[] NexoPowers;

    private float oldNearClipPlane = 1.0f;

    private bool inControl = false;

    public void Awake()
    {
        // Built from the hierarchy in Awake, which replaces any characters list set in the
        // Inspector.
        this.characters = this.arHolder.GetComponentsInChildren<ARCharacter>(true).ToList();
        this.NexoPowers = this.arHolder.GetComponentsInChildren<NexoPowerDescriptor>(true);
    }

    public override void TakeControl()
    {
        // The previous near plane is saved so ResignControl can restore it.
        oldNearClipPlane = UnityEngine.Camera.main.nearClipPlane;
        UnityEngine.Camera.main.nearClipPlane = nexoNearClipPlane;

        SetMatrix();
        inControl = true;
        // Last: on the first visit it hands over to the instructions, whose change resigns this
        // controller, and that must restore the plane saved above.
        base.TakeControl();
    }

    public override void ResignControl()
    {
        base.ResignControl();
        UnityEngine.Camera.main.nearClipPlane = oldNearClipPlane;
        // The matrix is rebuilt after restoring the near plane so the old clipping takes effect.
        SetMatrix();
        inControl = false;
    }

    // Fix for Unity and Vuforia Bug, when not using FOV and near clipping plane
    // https://ar.support.unitycloud.net/projects/vuforia/wiki/General_Unity_Issues#Nearclipping-plane
    public void Update()
    {
        if (inControl)
        {
            SetMatrix();
        }
    }

    /// <summary>
    /// Only the depth row is replaced, keeping the rest of the projection. Example: n 0.1, f 1000
    /// gives q≈1.0002 and qn≈-0.2.
    /// </summary>
    private void SetMatrix()
    {
        UnityEngine.Matrix4x4 matrix = UnityEngine.Camera.main.projectionMatrix;
        float n = UnityEngine.Camera.main.nearClipPlane;
        float f = UnityEngine.Camera.main.farClipPlane;

        //Get the two components in the projection matrix that are responsible for the far and near clipping planes
        float q = (f + n) / (f - n); //[2,2]
        float qn = -n * (1f + q);    //[3,2]

        matrix[2, 2] = -q;
        matrix[2, 3] = qn;

        UnityEngine.Camera.main.projectionMatrix = matrix;
    }

    // Override the default since we don't want to show the character select with a Nexo character
    protected override void ActivateTargetForPoster(TrgTrackableEventHandler target)
    {
        // Nexo characters always go through selection unless the same target returns with a
        // resumable animation.
        bool isAnimAvailable = (selectedCharacter != null && !selectedCharacter.needsToResetAnimation);

        if (target == lastTrackedTarget && isAnimAvailable)
        {
            ActivateCharacter(selectedCharacter);
        }
        else
        {
            selectedCharacter = null;
            guiController.OpenCharacterSelection(target.character);
        }

        lastTrackedTarget = target;
    }



}
