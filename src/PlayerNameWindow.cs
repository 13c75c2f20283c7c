/*
 * Runs a three-character name entry on m_NameCanvas, which starts hidden. Once shown, the first
 * frame prefills the field from m_LoginText, later frames read typed letters, digits and
 * Backspace, and Submit validates. An accepted name is saved as playerName in PlayerPrefs,
 * m_InsertCoin is activated and the canvas hides; m_nameAccepted then blocks further validation.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameWindow : MonoBehaviour {

public GameObject m_InsertCoin;
	public Canvas	 m_NameCanvas;
	public	Text	 m_NameInputField;
	public	Text	 errorMessage;
	public Text		m_EnterText;

	public Text		m_LoginText;
	public	string	m_LeveToLoad;

	private bool m_nameAccepted;

	public Color m_SelectedColor = new Color(1.0f, 0.404f, 0.992f);
	public Color m_NotSelectedColor = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);


	private int		m_CurNameLength;
	private bool 	m_Started;
	void Awake () 
	{
		m_NameCanvas.enabled = false;
	}
	
	// Use this for initialization
	void Start () 
	{
	}

	void UpdateName()
	{ 
		if (Input.anyKeyDown) 
		{
            foreach (char c in Input.inputString) 
			{
				// Only ASCII letters and digits count, and characters past the third are dropped.
				if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9')) 
				{
					if ( m_CurNameLength < 3 )
					{
						m_CurNameLength++;
                    	m_NameInputField.text += c;
					}
                }
            }
            if (Input.GetKeyDown(KeyCode.Backspace) && m_CurNameLength > 0) 
			{
                // Remove cuts from the last character's index to the end, deleting one character.
                m_NameInputField.text = m_NameInputField.text.Remove(m_CurNameLength-1);
				m_CurNameLength--;
            }

			errorMessage.enabled = false;

			// Enter is highlighted only while the trimmed text is exactly three characters,
			// matching what ValidateUserName accepts.
			if ( m_NameInputField.text.Trim().Length == 3 )
			{
				m_EnterText.color =  m_SelectedColor;
			}
			else
			{
				m_EnterText.color =  m_NotSelectedColor;
			}
        }

	}

	/// <summary>
	/// Starts at 1 so the first frame with the canvas enabled prefills the name instead of reading
	/// keys; that frame's input is ignored.
	/// </summary>
	private int m_FrameSkip = 1;

	void Update ()
	{
		if ( m_NameCanvas.enabled ) 
		{
			if ( m_FrameSkip == 0 )
			{
				UpdateName();
				if ( Input.GetButtonDown( "Submit" ) ) 
				{
					ValidateUserName();
				}
			}

			if ( m_FrameSkip > 0 )
			{
				m_FrameSkip--;
				m_NameInputField.text = string.Empty;

				// Copies at most three characters of m_LoginText: "ab12" gives "ab1" and
				// highlights Enter, "ab" gives "ab".
				if ( m_LoginText.text.Length > 0 )
				{
					m_CurNameLength++;
					m_NameInputField.text += m_LoginText.text[0];
				}
				if ( m_LoginText.text.Length > 1)
				{
					m_CurNameLength++;
					m_NameInputField.text += m_LoginText.text[1];
				}
				if ( m_LoginText.text.Length > 2 )
				{
					m_CurNameLength++;
					m_NameInputField.text += m_LoginText.text[2];
					m_EnterText.color =  m_SelectedColor;
				}
			}
		}
	}

	public void showIfNeeded( string str )
	{
		// Opens once, when no name is stored; TitleScreen deletes that key on Start.
		if (  !m_Started && PlayerPrefs.GetString( "playerName",null ) == null )
		{
			m_Started = true;
			Debug.Log("showIfNeeded");
			showNameCanvas();
		}
	}

	public void showNameCanvas()
	{
		Debug.Log("showNameCanvas");
		m_NameCanvas.enabled = true;
	}

	/// <summary>
	/// Opens only when a GameJolt user is signed in.
	/// </summary>
	public void showNameCanvasIfSigned()
	{
		Debug.Log("showNameCanvasIfSigned");
		if ( GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser != null )
		{
			m_NameCanvas.enabled = true;	
		}
	}

	public void ValidateUserName() {
		if ( m_nameAccepted )
		{
			return;
		}

		errorMessage.enabled = true;
		// Checks run on trimmed text, so surrounding spaces do not count toward the length.
		if ( m_NameInputField.text.Trim() == string.Empty )
		{
			errorMessage.text = "Empty username.";
			errorMessage.enabled = true;
		}
		else if(m_NameInputField.text.Trim().Length > 3)
		{
			errorMessage.text = "Player name too long.";
			errorMessage.enabled = true;
		}
		else if ( m_NameInputField.text.Trim().Length < 3 )
		{
			errorMessage.text = "Player name too short.";
			errorMessage.enabled = true;
		} 
		else
		{
			storePlayerNameAndGoToNext( m_NameInputField.text.Trim() );
			
		}
		errorMessage.enabled = true;
	}

	void storePlayerNameAndGoToNext( string userName )
	{

		
		m_InsertCoin.SetActive(true);

		m_nameAccepted = true;
		PlayerPrefs.SetString( "playerName" , userName );
		PlayerPrefs.Save();
		m_NameCanvas.enabled = false;
	}
}
