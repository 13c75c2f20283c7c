using UnityEngine;
using UnityEngine.UI;
using GameJolt.API;

public class TitleScreen : MonoBehaviour {
	public string m_LeveToLoad;
	public PlayerNameWindow m_NameWindow;
	public Text m_FieldName;
	void Start () 
	{
		// Clears the stored name so each title visit asks for one again.
		PlayerPrefs.DeleteKey("playerName");
	}

	void Update () 
	{
		string name = PlayerPrefs.GetString( "playerName" , string.Empty );
		// A stored name lets play start; a missing or blank one asks for the name window.
		if ( name != null  )
		{
			if ( name != null && name.Trim().Length > 0 )
			{
				// Submit, or more than two touches, loads the level.
				if ( Input.GetButtonDown( "Submit" ) || Input.touchCount > 2 ) {
					if ( m_LeveToLoad != null && m_LeveToLoad.Trim().Length > 0 )
						Application.LoadLevel(m_LeveToLoad);
				}
			}
			else
			{
				m_NameWindow.showIfNeeded( m_FieldName.text );
			}
		}
	}

	public void getScores()
	{
	}

}
