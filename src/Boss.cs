using UnityEngine;

/// <summary>
/// Holds a reference to the Ennemy that stands for the boss.
/// </summary>
public class Boss : MonoBehaviour {

	public Ennemy m_BossEnnemy;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
