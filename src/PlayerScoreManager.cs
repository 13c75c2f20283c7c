using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PlayerScoreManager
{
    /// <summary>
    /// m_Score drives the animated display, while m_RealScore is changed only by AddPointsInstant.
    /// The two totals are independent.
    /// </summary>
    int m_Score = 0;//Score animation can make player score different from the real score register so we use another variable to register real score
    int m_RealScore = 0;
    float m_CurrentlyDisplayed = 0;
    float m_previousDisplayed = 0;

    [SerializeField]
    Text m_ScoreText;
    
    bool m_PointsChanged;

    [SerializeField] float m_LerpSpeed = 1f;


    public void UpdateDisplay()
    {
        if (m_PointsChanged == true)
        {
            // Writes the target score immediately, skipping the animation. It runs only once per
            // change.
            m_ScoreText.text = m_Score.ToString();
            m_PointsChanged = false;
        }
    }

    //Used to add signficant amount of point, use animation
    public void AddPoints(int Points)
    {
        m_Score += Points;
        m_PointsChanged = true;
    }

    // Use instead of AddPoints to add insignificant amount of points, like when you hit an ennemy, doesn't use animation
    public void AddPointsInstant(int Points)
    {
        m_RealScore += Points;
    }

    public int GetScore()
    {
        return m_Score;
    }

    public int GetRealScore()
    {
        return m_RealScore;
    }

    void Start ()
    {
       
    }

    public void update()
    {
        
        // Lerp covers a fraction of the remaining gap each frame. Example: with m_LerpSpeed 1 at
        // 60 fps, it covers about 1.7% per frame. Once the gap is under 1, the display snaps to
        // m_Score so it does not crawl forever.
        float value = Mathf.Lerp(m_CurrentlyDisplayed, m_Score, m_LerpSpeed * Time.deltaTime);
        if (m_Score - value < 1)
        {
            m_CurrentlyDisplayed = m_Score;
        }
        else
        {
            m_CurrentlyDisplayed = value;
        }

        if (m_CurrentlyDisplayed != m_previousDisplayed)
        {
            // The cast truncates the value, so a display partway through the animation shows the
            // floor of the interpolated score.
            m_ScoreText.text = ((int)m_CurrentlyDisplayed).ToString();
        }

        m_previousDisplayed = m_CurrentlyDisplayed;
    }
}
