/*
 * Fills a leaderboard UI from GameJolt scores and keeps a local best in PlayerPrefs. Start shows
 * that best when no GameJolt user is signed in and blanks all slots; update fills Names and Scores
 * in order; updatePlayerScore shows the player's top score, falling back to the local best;
 * updateLastBestScore raises the stored best.
 */
using UnityEngine;
using UnityEngine.UI;


public class LeaderBoardManager : MonoBehaviour {

	public Text[] Names;
	public Text[] Scores;
	public Text   PlayerBest;
	public int    LastPlayerScore;

	// Use this for initialization
	void Start () 
	{
		LastPlayerScore = PlayerPrefs.GetInt("BestScore");

		if ( PlayerBest != null && GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser == null )
		{
			PlayerBest.text = LastPlayerScore.ToString();
		}


		foreach( Text text in Scores )
		{
			if ( text != null )
				text.text = string.Empty;
		}

		foreach( Text text in Names )
		{
			if ( text != null )
				text.text = string.Empty;
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void update( GameJolt.API.Objects.Score[] scores)
	{
		int curScoreIdx = 0;



		foreach ( GameJolt.API.Objects.Score score in scores )
		{
			if ( score != null )
			{
				Debug.Log ("score :" + score.Value );
				string strScore = score.Text;
				// Stops once either slot array is full.
				if ( curScoreIdx >= Scores.Length || curScoreIdx >= Names.Length ) 
					break;

				// Text is split at its first space: "ABC 1200" gives name "ABC" and score "1200";
				// with no space, or one at index 0, the whole text goes to the score.
				int indexOfSpace = strScore.IndexOf(" ");
				if ( indexOfSpace <= 0 )
				{
					if ( Names[curScoreIdx] != null && Scores[curScoreIdx] != null )
					{
						Names[curScoreIdx].text = string.Empty;
						Scores[curScoreIdx].text = strScore;
					}
				}
				else
				{
					if ( Names[curScoreIdx] != null && Scores[curScoreIdx] != null )
					{
						Scores[curScoreIdx].text = strScore.Substring(indexOfSpace+1,strScore.Length - (indexOfSpace+1) );
						Names[curScoreIdx].text = strScore.Substring(0,indexOfSpace);
					}
				}
				// Advances even when a slot's Text is null, leaving that rank blank; null scores
				// take no slot.
				curScoreIdx++;
			}
		}
	}

	public void updatePlayerScore (GameJolt.API.Objects.Score[] playerScores)
	{
		if ( PlayerBest == null )
			return;
		if ( playerScores != null )
			Debug.Log ("user score length : " + playerScores.Length);

		if ( GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser == null )
		{
			PlayerBest.text = LastPlayerScore.ToString();
		}

		if ( playerScores == null || playerScores.Length == 0 )
			return;

		PlayerBest.text = playerScores[0].Value+string.Empty;	
	}

	public void updateLastBestScore( int score ) 
	{
		// Saves only a strictly higher score.
		if ( LastPlayerScore < score )
		{
			LastPlayerScore = score;
			PlayerPrefs.SetInt("BestScore",score);
			PlayerPrefs.Save();
		}
	}


}
