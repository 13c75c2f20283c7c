/*
 * Requests a fixed 1024 by 1280 fullscreen resolution in Awake.
 */
using UnityEngine;

public class SetScreenSize : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        Screen.SetResolution(1024, 1280, true);
	}
	
	void Start () {
	
	}

    void Update()
    {

    }

}
