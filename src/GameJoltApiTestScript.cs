/*
 * Connects the game to Game Jolt score tables. It fetches the global top scores and, for a
 * signed-in user, that user's own best scores, then pushes both to an optional leaderboard UI. As
 * a GameStateManager listener, it submits the first player's score on game over, and every
 * submission refetches the tables when it completes. At start it fetches scores and, if no user is
 * signed in and askConnect is set, opens the sign-in dialog.
 */
using UnityEngine;
using GameJolt.API;
using GameJolt.API.Core;
using GameJolt.UI;
using GameJolt.API.Objects;
using GameJolt.API.Enums;

public class GameJoltApiTestScript : MonoBehaviour,GameStateManager.OnGameStateChangeListener
{

	public static GameJoltApiTestScript INSTANCE;

    public int TableId = 87002;
    public bool askConnect = true;

    private bool m_PlayerSigned;
    private Score[] m_BestScores;
    private Score[] m_PlayerBestScores;
	public static int m_ScoreGetCount = 10;
	public static int m_PlayerScoreGetCount = 3;
	public Canvas m_NameCanvas;
	public LeaderBoardManager m_LeaderBoard;
	private string m_PlayerName;


	void Awake() {
		INSTANCE = this;
	}
    void Start()
    {
        getScores();
        m_PlayerSigned = MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser != null;

        if (!m_PlayerSigned && askConnect)
        {
            // The name canvas is shown once the dialog closes, whether or not sign-in succeeded.
            MonoSingleton<GameJolt.UI.Manager>.Instance.ShowSignIn((bool success) =>
            {
                m_PlayerSigned = success;
				if(m_NameCanvas != null)
				{
					m_NameCanvas.enabled=true;
				}
            });
        }

		// Registration goes through the static GameStateManager instance, which must already exist
		// with its listener list created.
		GameStateManager.getIstance ().addGameStateChangeListener (this);
    }

    void Update()
    {
    }


    void onScoresGet(Score[] scores)
    {

        if (scores != null)
        {
			Debug.Log("score get succeed");
         }
        else
        {
            return;
        }


        // An empty result leaves the stored scores and the leaderboard unchanged.
        if (scores.Length == 0)
        {
            return;
        }

        m_BestScores = scores;

		if (m_LeaderBoard != null) {
			m_LeaderBoard.update(m_BestScores);		
		}

        Debug.Log(string.Format(" Global best - value : {0}, text : {1}, Extra : {2}, time, {3}, userName {4}, guestName{5}",
            scores[0].Value, scores[0].Text, scores[0].PlayerName, scores[0].Time, scores[0].PlayerName, scores[0].GuestName));

        
    }


	void onPlayerScoreGet(Score[] scores)
	{
		
		if (scores != null)
		{
			Debug.Log("player score get succeed");
		}
		else
		{
			return;
		}
		
		
		if (scores.Length == 0)
		{
			return;
		}
		
		m_PlayerBestScores = scores;
		Debug.Log(string.Format(" Global best - value : {0}, text : {1}, Extra : {2}, time, {3}, userName {4}, guestName{5}",
		                        scores[0].Value, scores[0].Text, scores[0].PlayerName, scores[0].Time, scores[0].PlayerName, scores[0].GuestName));

		
		if (m_LeaderBoard != null) {
			m_LeaderBoard.updatePlayerScore(scores);
		}
	}


    public void addScore(int score)
    {        

        string userName = string.Empty;

		// The name is cached after the first read. With no stored playerName it falls back to
		// "AAA", so the extra data reads, for example, "AAA 1500".
		if(m_PlayerName==null)
		{
			m_PlayerName = PlayerPrefs.GetString("playerName","AAA");
		}

		string extraData = m_PlayerName+" "+score;
		// Sign-in status is re-read at submission time rather than relying on the value cached in
		// Start.
		m_PlayerSigned = MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser != null;
        if (m_PlayerSigned)
        {
            // Both branches refetch scores in the callback regardless of success, so the
            // leaderboard picks up the new entry when the add worked.
            Scores.Add(score, extraData, TableId, userName, (bool success) =>
            {
                getScores();
            });
        }
        else
        {
			// Guests submit under the stored player name.
			string guestName = m_PlayerName;
			Scores.Add(score, extraData, guestName, TableId, m_PlayerName, (bool success) =>
			                {
				getScores();
			});
        }
    }

    public void getScores()
    {
        Scores.Get(onScoresGet, TableId, m_ScoreGetCount);

        // Without a signed-in user, the leaderboard's player section is cleared by passing null.
        if (MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser != null)
        {
            Scores.Get(onPlayerScoreGet, TableId, m_PlayerScoreGetCount, true);
        }

        else if (m_LeaderBoard != null)
        {
            m_LeaderBoard.updatePlayerScore(null);
        }
    }
    public void signIn(string userName, string userToken)
    {
        User newUser = new User(userName, userToken);
        newUser.SignIn((bool success) =>
        {
            if (success)
                Debug.Log("Success!");
            else
                Debug.Log("The user failed to signed in :(");
        });
    }

	public void showLeaderBoards()
	{
		MonoSingleton<GameJolt.UI.Manager>.Instance.ShowLeaderboards();
	}


	public void OnGameOver(){
		// Only the first player's score is submitted, and the same value is passed to the
		// leaderboard as the last score.
		int score = GameData.INSTANCE.m_Players[0].ScoreManager.GetRealScore();
		addScore(score);

		if (m_LeaderBoard != null) {
			m_LeaderBoard.updateLastBestScore(score);		
		}
	}
	public void OnGameEnterPause(){
		
	}
	public void OnGameLeavePause(){
		
	}
	public void OnGameRestart(){
		
	}
}
