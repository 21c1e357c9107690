/*
 * Activates or deactivates the holder object according to the flag passed to Show.
 */
using UnityEngine;

public class StarWarsCopyrightGUIController : MonoBehaviour
{
    public GameObject holder;

    public void Show(bool yesNo)
    {
        holder.SetActive(yesNo);
    }
}
