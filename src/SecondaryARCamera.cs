/*
 * Copies the AR camera's projection matrix onto this camera every frame so their perspectives
 * match.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SecondaryARCamera : MonoBehaviour {

    public Camera ArCamera;
    public void Update() {
        GetComponent<Camera>().projectionMatrix = ArCamera.projectionMatrix;
    }
}
