/*
 * Holds a fixed ring of coin instances, built in Start when m_Generate is set. SpawnCoin hands
 * them out in turn, and the pool tracks how many are shown and the highest count reached.
 */
using UnityEngine;

public class CoinsPool : MonoBehaviour {
	private const int m_MaxCoins = 250;
	public static CoinsPool INSTANCE;
	public int m_CoinsDisplayed;

	public GameObject m_CoinBase;

	public bool m_Generate;

	[SerializeField] private Coin[] m_Coins = new Coin[m_MaxCoins];
	private int m_CurrentIndex;
	private int m_CoinsMaxDisplayed;

	// Use this for initialization
	void Start () {
		INSTANCE = this;
		if (m_Generate) {
						for (int i = 0; i < m_Coins.Length; ++i) {
								m_Coins [i] = Instantiate (m_CoinBase).GetComponent<Coin>();
								m_Coins [i].transform.SetParent (transform);
								m_Coins [i].gameObject.name = "Coin_" + i.ToString ();
								m_Coins [i].Hide();
						}
				}
	}

	public void NotifyCoinDisapear()
	{
		m_CoinsDisplayed--;
	}
	
	public void NotifyCoinAppear()
	{
		m_CoinsDisplayed++;
		if (m_CoinsMaxDisplayed < m_CoinsDisplayed)
			m_CoinsMaxDisplayed = m_CoinsDisplayed;
	}
	
	
	
	public void SpawnCoin(Vector3 pos,Vector3 Decal)
	{
		m_Coins [m_CurrentIndex].Init (pos, Decal);
		NotifyCoinAppear ();
		
		m_CurrentIndex++;
		// After 250 spawns the index returns to 0, so the oldest slot is reinitialised even if
		// that coin is still in play.
		if (m_CurrentIndex >= m_MaxCoins )
		{
			m_CurrentIndex = 0;
		}
	}
}
