using UnityEngine;

public class LaserDonkey : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// LaserWayPointsCnt.INSTANCE is set in that script's Start, so this Start must run after
		// it.
		GetComponent<PatrolBetweenTwoPoints>().m_Waypoints = LaserWayPointsCnt.INSTANCE.m_WayPoints;
		GetComponent<PatrolBetweenTwoPoints>().Init(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
