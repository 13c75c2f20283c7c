/*
 * Blinks a UI Text while m_BlinkEnabled is set, flipping its visibility whenever a countdown of
 * m_BlinkDelay seconds, timed by CustomDelta, runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkTextInput : MonoBehaviour {

	float m_CurDelayBeforeBlink;
	public float m_BlinkDelay;

	bool m_SpriteBlinkOn;
	public Text	Text;

	float m_CurrentBlinkDuration;
	public float m_BlinkDuration;

	public bool m_BlinkEnabled; 
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if ( m_BlinkEnabled )
		{
			m_CurDelayBeforeBlink -= CustomDelta.INSTANCE.GetDeltaTime();
			m_CurrentBlinkDuration += CustomDelta.INSTANCE.GetDeltaTime();
			
			// With m_BlinkDelay 0.5 the text flips every half second, one full cycle per second.
			if ( m_CurDelayBeforeBlink <= 0.0f ) 
			{
				m_CurDelayBeforeBlink = m_BlinkDelay;
				m_SpriteBlinkOn = !m_SpriteBlinkOn;
				Text.enabled = m_SpriteBlinkOn;
			}
		}
	}


}
