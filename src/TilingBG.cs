/*
 * Scrolls the material's main texture offset by m_Speed per second of CustomDelta time, wrapping
 * each component back into 0 to 1.
 */
using UnityEngine;

public class TilingBG : MonoBehaviour {

	Material m_mat;
	public Vector2	m_Speed = new Vector2(0.0f,1.0f);

	Vector2	m_PreviousOffset;

	void Start () 
	{
		m_mat = GetComponent<Renderer>().material;
		m_PreviousOffset = new Vector2(0,0);

	}

	void Update () 
	{
		m_PreviousOffset += (m_Speed * CustomDelta.INSTANCE.GetDeltaTime());
		
		// One step of wrapping per frame: 0.98 plus 0.05 becomes 0.03.
		if ( m_PreviousOffset.x > 1 )
			m_PreviousOffset.x = m_PreviousOffset.x - 1;
		
		if ( m_PreviousOffset.x < 0 )
			m_PreviousOffset.x = m_PreviousOffset.x + 1;
		
		if ( m_PreviousOffset.y > 1 )
			m_PreviousOffset.y = m_PreviousOffset.y - 1;
		
		if ( m_PreviousOffset.y < 0 )
			m_PreviousOffset.y = m_PreviousOffset.y + 1;
		
		
		m_mat.SetTextureOffset ("_MainTex", m_PreviousOffset);

	}
}
