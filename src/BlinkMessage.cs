/*
 * Swaps a SpriteRenderer between a base and a blink sprite for a limited time once startBlink is
 * called. Start finds the renderer, and Update toggles the sprite and ends the blink using
 * CustomDelta's scaled delta.
 */
using UnityEngine;

public class BlinkMessage : MonoBehaviour {
	private float m_CurDelayBeforeBlink;
	public float m_BlinkDelay;
	private bool m_SpriteBlinkOn;
	private SpriteRenderer m_SpriteRenderer;
	public Sprite m_BlinkSprite;
	public Sprite m_BaseSprite;
	private float m_CurrentBlinkDuration;
	public float m_BlinkDuration;
	public bool m_BlinkEnabled;
	public GameObject m_ObjectToBlink;
	public bool m_RemoveSpriteAtEnd;
	// Use this for initialization
	void Start () {
		if (m_ObjectToBlink == null)
			m_ObjectToBlink = gameObject;
		m_SpriteRenderer = m_ObjectToBlink.GetComponent<SpriteRenderer> ();
		// Without a renderer there is nothing to swap, so the component turns itself off.
		if (m_SpriteRenderer == null)
			enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_BlinkEnabled) {
			m_CurDelayBeforeBlink -= CustomDelta.INSTANCE.GetDeltaTime();
			m_CurrentBlinkDuration += CustomDelta.INSTANCE.GetDeltaTime();
			// The delay starts at zero, so the first swap happens on the first enabled frame; with
			// m_BlinkDelay 0.2 and m_BlinkDuration 1 that gives about five swaps.
			if (m_CurDelayBeforeBlink <= 0.0f) {
				m_CurDelayBeforeBlink = m_BlinkDelay;
				if (!m_SpriteBlinkOn) {
					m_SpriteRenderer.sprite = m_BlinkSprite;		
				}
				else
				{
					m_SpriteRenderer.sprite = m_BaseSprite;
				}
				m_SpriteBlinkOn = !m_SpriteBlinkOn;
			}
			if (m_CurrentBlinkDuration >= m_BlinkDuration)
			{
				m_BlinkEnabled = false;
				if (m_RemoveSpriteAtEnd)
					m_SpriteRenderer.sprite = null;
			}
		}
	}

	public void startBlink()
	{
		if (m_BlinkEnabled)
						return;
		m_BlinkEnabled = true;
		m_CurrentBlinkDuration = 0.0f;
	}
}
