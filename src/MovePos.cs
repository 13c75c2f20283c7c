using UnityEngine;

public class MovePos : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
    void FixedUpdate()
    {
        // Sends the body to the position the transform already has, so physics follows a transform
        // moved elsewhere.
        GetComponent<Rigidbody2D>().MovePosition(transform.position);
	}
}
