/*
 * Compares ways of producing many coin objects. Start instantiates one per slot of m_Coins, and
 * one key instantiates that many more untracked copies. Another key toggles the tracked coins on
 * and off, and P spawns the same count through CoinsPool.
 */
using UnityEngine;

public class CoinPerfTEst : MonoBehaviour {

	public GameObject m_CoinBase;

	public KeyCode m_Instanciate = KeyCode.I;
	public KeyCode m_SetActive = KeyCode.O;

	[SerializeField] private GameObject[] m_Coins = new GameObject[1000];

	private bool m_Active = false;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < m_Coins.Length; i++)
						m_Coins [i] = Instantiate (m_CoinBase);
		for (int i = 0; i < m_Coins.Length; i++)
				m_Coins [i].transform.position = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(m_Instanciate))
		{
			for (int i = 0; i < m_Coins.Length; i++)
				Instantiate (m_CoinBase).transform.position = transform.position;
		}
		if (Input.GetKeyDown(m_SetActive))
		{
			// m_Active starts false, so the first press deactivates the coins and the next press
			// reactivates them.
			for (int i = 0; i < m_Coins.Length; i++)
				m_Coins [i].SetActive (m_Active);
			for (int i = 0; i < m_Coins.Length; i++)
				m_Coins [i].transform.position = transform.position;
			m_Active = !m_Active;
		}
		if (Input.GetKeyDown(KeyCode.P))
		{
			for (int i = 0; i < m_Coins.Length; i++)
			CoinsPool.INSTANCE.SpawnCoin (new Vector3 (0, 7.2f, 0), new Vector3 (1, 1, 0));
		}
	}
}
