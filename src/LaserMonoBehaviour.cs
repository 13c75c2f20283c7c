/*
 * Forwards trigger callbacks received on the collider's own object to the associated Laser, which
 * handles the damage logic.
 */
using UnityEngine;

public class LaserMonoBehaviour : MonoBehaviour {

	[SerializeField]
	private Laser m_LaserAssociated;

	void OnTriggerEnter2D(Collider2D other)
	{
		m_LaserAssociated.OnTriggerEnter2D(other);
	}

	void OnTriggerStay2D(Collider2D other)
	{
		m_LaserAssociated.OnTriggerStay2D(other);
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
