/*
 * The renderer starts hidden. Show makes it visible and restarts an m_ShowTime countdown, which
 * Update ticks down until it hides the renderer.
 */
using UnityEngine;

public class ShowAndHide : MonoBehaviour {

    public static ShowAndHide INSTANCE;

    Renderer m_Renderer;
    [SerializeField]
    float m_ShowTime = 1;
    float m_CurShowTime = 1;

    // Use this for initialization
    void Start() {
        // Show called before this Start runs finds INSTANCE null.
        INSTANCE = this;

        m_CurShowTime = m_ShowTime;

        m_Renderer = GetComponent<Renderer>();
        m_Renderer.enabled = false;
    }

    // Update is called once per frame
    void Update() {
        if (m_Renderer.enabled)
        {
            m_CurShowTime -= Time.deltaTime;
            if (m_CurShowTime <= 0)
            {
                m_Renderer.enabled = false;
            }
        }
    }

    public void Show()
    {
        m_CurShowTime = m_ShowTime;
        m_Renderer.enabled = true;
    }
}
