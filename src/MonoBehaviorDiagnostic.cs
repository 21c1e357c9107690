using UnityEngine;

/// <summary>
/// Logs this object's name each time it is enabled or disabled.
/// </summary>
public class MonoBehaviorDiagnostic : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable(){
        Debug.Log(name + " On Enable");
    }

    void OnDisable(){
        Debug.Log(name + " On Disable");
    }
}
