/*
 * Plays the attached AudioSource whenever enabled and pauses it when disabled.
 */
using UnityEngine;

public class PlayAudio : MonoBehaviour {

	// Use this for initialization
    void OnEnable()
    {
        GetComponent<AudioSource>().Play();
	    
	}
    void OnDisable()
    {
        GetComponent<AudioSource>().Pause();
	}
}
