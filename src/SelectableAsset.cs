/*
 * Base for selectable content; its four virtual hooks do nothing until overridden.
 */
using UnityEngine;

public class SelectableAsset : MonoBehaviour {
    public virtual void SetDownloaded(bool yesNo) { }
    public virtual void FinishedDownloading() { }
    public virtual void Load() { }
    public virtual void Unload() { }
}
