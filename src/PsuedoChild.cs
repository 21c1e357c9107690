/*
 * Reparents this object under parent at Start, optionally keeping its world position.
 */
using UnityEngine;

public class PsuedoChild : MonoBehaviour {
    
    public Transform parent;
    public bool worldPositionStays;

    private void Start() {
        this.transform.SetParent(parent, worldPositionStays);
    }
}
