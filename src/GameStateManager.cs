/*
 * Holds the current game state and notifies registered listeners on transitions. Any change into
 * GAME_OVER triggers OnGameOver, GAME_OVER to RUNNING counts as a restart, and RUNNING to PAUSE
 * and PAUSE back to RUNNING trigger the pause events. Other transitions, such as GAME_OVER to
 * PAUSE, notify no one. While in game over and once a minimum delay has passed, Submit or more
 * than two touches reloads the current level.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameStateManager : MonoBehaviour {

	public enum GameState
	{
		GAME_OVER,
		PAUSE,
		RUNNING,
	};

	[SerializeField]
	public interface OnGameStateChangeListener
	{
		void OnGameOver();
		void OnGameEnterPause();
		void OnGameLeavePause();
		void OnGameRestart();
	};


	[SerializeField]
	List<OnGameStateChangeListener> m_Listeners;
	[SerializeField]
	GameState m_CurrentGameState;
	[SerializeField]
	GameState m_PreviousState;


	static GameStateManager INSTANCE;
	/// <summary>
	/// Because this field is static, the game-over timestamp is shared by all instances and keeps
	/// its value when the level reloads.
	/// </summary>
	static float m_DieTime=0f;
	public float m_GameOverMinDuration;
	public UnityEngine.UI.Text m_InsertCoinText;

	public static GameStateManager getIstance(){
		return INSTANCE;
	}


	// Use this for initialization
	void Start () {
		INSTANCE = this;
		m_PreviousState = m_CurrentGameState;
		m_Listeners = new List<OnGameStateChangeListener> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (m_CurrentGameState == GameState.GAME_OVER) {
			// For example, with m_GameOverMinDuration at 2, input is ignored for the first 2 s
			// after setGameState(GAME_OVER).
			if(Time.time - m_DieTime <= m_GameOverMinDuration)
			{
				return;
			}
			if(Input.GetButtonDown("Submit"))
			{
				Application.LoadLevel(Application.loadedLevel);
			}
			if(Input.touchCount >2)
			{
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	}

	public void setGameState(GameState state){
		// onChange must run while m_PreviousState still holds the old state, because its
		// transition checks compare old and new; the previous state is only updated afterwards.
		m_CurrentGameState = state;
		onChange ();
		m_PreviousState = m_CurrentGameState;
		if(state == GameState.GAME_OVER)
		{
			m_DieTime = Time.time;
		}
	}

	void onChange(){
		if (m_CurrentGameState == GameState.GAME_OVER) {
			if(m_InsertCoinText != null)
			{
				m_InsertCoinText.gameObject.SetActive(true);
			}
			foreach(OnGameStateChangeListener listener in m_Listeners)
			{
				listener.OnGameOver();
			}
		
		} else if (m_CurrentGameState == GameState.RUNNING && m_PreviousState == GameState.GAME_OVER) {
			foreach(OnGameStateChangeListener listener in m_Listeners)
			{
				listener.OnGameRestart();
			}
		
		} else if (m_CurrentGameState == GameState.PAUSE && m_PreviousState == GameState.RUNNING) {
			foreach(OnGameStateChangeListener listener in m_Listeners)
			{
				listener.OnGameEnterPause();
			}
		} else if (m_CurrentGameState == GameState.RUNNING && m_PreviousState == GameState.PAUSE) {
			foreach(OnGameStateChangeListener listener in m_Listeners)
			{
				listener.OnGameLeavePause();
			}
		}
	
	}

	public void addGameStateChangeListener(OnGameStateChangeListener listener)
	{
		m_Listeners.Add (listener);
		
	}
	
	public void removeGameStateChangeListener(OnGameStateChangeListener listener)
	{
		m_Listeners.Remove (listener);
	}
}
