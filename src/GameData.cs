/*
 * Scene-wide singleton that holds the players, the spawn points and the play-area bounds built
 * from four border transforms. It also keeps the first player's hitbox position, refreshed every
 * frame.
 */
using UnityEngine;

public class GameData : MonoBehaviour {
	public static GameData INSTANCE;

	public Player[] m_Players;
	public Transform[] m_PlayerSpawns;
	public Transform m_PlayerDeathPos;
	public Transform[] m_MapBorder;
	public float m_MaxY;
	public Vector2 m_LimitX;
	public Vector2 m_LimitY;
	public Vector2 m_PlayerPos;


	// Use this for initialization
	void Start () {
		INSTANCE = this;
		m_Players = FindObjectsOfType<Player>();
		// The borders are read as [0] top, [1] right, [2] bottom and [3] left, so LimitX holds the
		// min and max x and LimitY the min and max y.
		m_MaxY = m_MapBorder[2].position.y;
		m_LimitX.x = m_MapBorder[3].position.x;
		m_LimitX.y = m_MapBorder[1].position.x;
		m_LimitY.x = m_MapBorder[2].position.y;
		m_LimitY.y = m_MapBorder[0].position.y;
	
	}

	void Update(){
		m_PlayerPos = m_Players [0].m_HitBox.transform.position;
	}
	
	public bool isInsideScreen(Vector3 position){
		if (position.y < m_LimitY.y && position.y > m_LimitY.x && position.x > m_LimitX.x && position.x < m_LimitX.y) {
			return true;
		} else {
			return false;
		}
	}
}
