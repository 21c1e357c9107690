/*
 * Inspector data naming a power, its texture name and its holder object.
 */
using UnityEngine;

public class NexoPowerDescriptor : MonoBehaviour {

    public string Name;
    public string TextureName;
    public GameObject PowerHolder;

}
