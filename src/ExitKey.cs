using UnityEngine;
using UnityEngine.UI;

public class ExitKey : MonoBehaviour {
	[SerializeField]GameObject m_ExitPannel;
	[SerializeField]GameObject m_ExitPannelLog;
	[SerializeField]GameObject m_ItemToDisable;
	float m_PreviousTS;
	float m_PreviousCustomTS;
	bool m_Paused;
	public Text m_TextYes;
	public Text m_TextNo;
	public AudioSource m_Music;

	public Color m_SelectedColor = new Color(1.0f, 0.404f, 0.992f);
	public Color m_NotSelectedColor = new Color(1, 1, 1, 1);

	bool m_ExitSelected = false;

	bool m_AxisReleased = true;
	// Use this for initialization
	void Start () {
	
	}

	public void ReturnToGame()
	{
		m_Paused = false;
		m_ExitPannel.SetActive(false);
		m_ExitPannelLog.SetActive(false);
	}

	public void Exit()
	{
		#if UNITY_EDITOR
        UnityEditor.EditorApplication.isPlaying = false;
		#else
        Application.Quit();
		#endif
	}

	public void SetExitSelected(bool enabled)
	{
		m_ExitSelected = enabled;
		if(m_ExitSelected)
		{
			m_TextYes.color = m_SelectedColor;
			m_TextNo.color = m_NotSelectedColor;
		}
		else
		{
			m_TextNo.color = m_SelectedColor;
			m_TextYes.color = m_NotSelectedColor;
		}	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("B") && m_Paused)
		{
			ReturnToGame();
		}
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!m_Paused)
			{
				m_Paused = true;
				m_ExitPannel.SetActive(true);
				m_ExitPannelLog.SetActive(true);
				m_ExitSelected = false;
				m_TextNo.color = m_SelectedColor;
				m_TextYes.color = m_NotSelectedColor;
			}
			else
			{
				ReturnToGame();
			}
		}

		if(m_Paused)
		{
			if(Input.GetButtonDown("Submit")||Input.GetButtonDown("A"))
			{
				if(m_ExitSelected)
				{
#if UNITY_EDITOR
        UnityEditor.EditorApplication.isPlaying = false;
#else
					Exit();
#endif
				}
				else
				{
					ReturnToGame();
				}
			}
				
			if(Input.GetAxis("Horizontal")>-0.1f && Input.GetAxis("Horizontal") < 0.1f)
			{
				m_AxisReleased = true;
			}

			if(Input.GetButtonDown("Horizontal") || ((Input.GetAxis("Horizontal")>0.75f||Input.GetAxis("Horizontal") < -0.75f) && m_AxisReleased))
			{
				m_AxisReleased = false;
				m_ExitSelected = !m_ExitSelected;
				if(m_ExitSelected)
				{
					m_TextYes.color = m_SelectedColor;
					m_TextNo.color = m_NotSelectedColor;
				}
				else
				{
					m_TextNo.color = m_SelectedColor;
					m_TextYes.color = m_NotSelectedColor;
				}	
			}

		}


	
	}
}
