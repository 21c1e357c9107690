/*
 * Base for every app state: TakeControl and ResignControl only set isControlling, and the popup
 * hooks do nothing, so subclasses call base and add their own screen handling.
 */
using UnityEngine;

public class BaseStateController : MonoBehaviour
{
    public bool isControlling;

    public virtual void TakeControl()
    {
        isControlling = true;
    }

    public virtual void ResignControl()
    {
        isControlling = false;
    }

    public virtual void OnPopupOpen()
    {

    }

    public virtual void OnPopupClose()
    {

    }
}
