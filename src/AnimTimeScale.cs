/*
 * Drives the Animation clip named "0" at the global custom time scale times m_SpeedMult, setting
 * its speed in Start and refreshing it in Update.
 */
using UnityEngine;

public class AnimTimeScale : MonoBehaviour
{
    Animation m_Animation;

    float m_PreviousTS = -1.0f;
    public float m_SpeedMult = 1.0f;

    // Use this for initialization
    void Start ()
    {
        m_Animation = GetComponent<Animation>();
        m_PreviousTS = CustomDelta.INSTANCE.GetTimeScale();
        m_Animation["0"].speed = m_PreviousTS * m_SpeedMult;
    }
	
	// Update is called once per frame
	void Update ()
    {
        float NewTS = CustomDelta.INSTANCE.GetTimeScale();
        // The clip speed is rewritten only when the time scale has changed.
        if (m_PreviousTS != NewTS)
        {
            m_PreviousTS = NewTS;
            m_Animation["0"].speed = NewTS * m_SpeedMult;
        }
	}
}
