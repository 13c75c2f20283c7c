using UnityEngine;

/// <summary>
/// Shows the boss result panel for m_DisplayTime seconds, then hides it.
/// </summary>
public class EndBossManager : MonoBehaviour
{
    public static EndBossManager INSTANCE;
    public GameObject m_Pannel;

    float m_DisplayTimeLeft = 0;
    public float m_DisplayTime = 10;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(m_DisplayTimeLeft > 0)
        {
            // Uses Time.deltaTime, not CustomDelta, so the countdown ignores game time scaling.
            m_DisplayTimeLeft -= Time.deltaTime;
            if(m_DisplayTimeLeft <= 0) 
            {
                m_Pannel.SetActive(false);
            }
        }
    }

    public void DisplayBossResult()
    {
        // Calling again while shown restarts the full timer.
        m_DisplayTimeLeft = m_DisplayTime;
        m_Pannel.SetActive(true);
    }
}
