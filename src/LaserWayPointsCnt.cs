using UnityEngine;

/// <summary>
/// Scene holder of the waypoints used by LaserDonkey. INSTANCE stays null until Start runs.
/// </summary>
public class LaserWayPointsCnt : MonoBehaviour {
    public static LaserWayPointsCnt INSTANCE;
	public Transform[] m_WayPoints;
	// Use this for initialization
	void Start () {
        INSTANCE = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
