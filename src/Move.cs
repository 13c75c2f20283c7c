using UnityEngine;

public class Move : MonoBehaviour
{
    public Vector3 m_Speed;
	// Use this for initialization
	void Start ()
    {
	    
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Scaled by the game's own delta time, so movement follows CustomDelta rather than
        // Time.deltaTime.
        transform.position += m_Speed * CustomDelta.INSTANCE.GetDeltaTime();
	}

}
