using UnityEngine;

public class PlayerHitBox : MonoBehaviour {

    public Player m_PlayerAssociated;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Forwards the hit to the owning Player so separate collider objects can report damage.
    /// </summary>
    public void SetHit()
    {
        m_PlayerAssociated.SetHit();
    }
}
