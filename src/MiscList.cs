using UnityEngine;

/// <summary>
/// Gives scene-wide access to the coin prefab and its reserve parent. INSTANCE stays null until
/// Start runs.
/// </summary>
public class MiscList : MonoBehaviour {
	public static MiscList INSTANCE;

	public GameObject m_Coin;
	public Transform m_CoinReserve;
	// Use this for initialization
	void Start () {
		INSTANCE = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
