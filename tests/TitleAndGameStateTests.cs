using System.IO;
using GameJolt.API.Objects;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleAndGameStateTests
{
    static GameObject Panel(string field)
    {
        return Play.Get<GameObject>(Play.Find<ExitKey>(), field);
    }

    static void GameOver()
    {
        GameStateManager.getIstance().setGameState(GameStateManager.GameState.GAME_OVER);
    }

    // Sign-in answer opens the name canvas, errors, name stored, INSERT COIN, Submit loads Game.
    [Fact]
    public void TitleAsksANameThenStartsTheGame()
    {
        Play.Load("Title");
        Play.Frames(3);
        PlayerNameWindow window = Play.Find<PlayerNameWindow>();
        Assert.True(window.m_NameCanvas.enabled);
        Assert.True(Play.Find<PlayAudio>().GetComponent<AudioSource>().isPlaying);
        Play.Script("tap Submit");
        Assert.Equal("Empty username.", window.errorMessage.text);
        Play.Script("type AB", "wait 1", "tap Submit");
        Assert.Equal("Player name too short.", window.errorMessage.text);
        Play.Script("tap Backspace", "type BC", "wait 1");
        Assert.Equal("ABC", window.m_NameInputField.text);
        Assert.Equal(window.m_SelectedColor, window.m_EnterText.color);
        Play.Script("tap Submit");
        Assert.Equal("ABC", PlayerPrefs.GetString("playerName"));
        Assert.False(window.m_NameCanvas.enabled);
        Assert.Equal(0, Application.loadedLevel);
        Text insert = window.m_InsertCoin.GetComponent<Text>();
        Assert.True(insert.gameObject.activeSelf);
        System.Collections.Generic.HashSet<Sprite> logos = new System.Collections.Generic.HashSet<Sprite>();
        int blinks = 0;
        for (int i = 0; i < 75; i++)
        {
            bool was = insert.enabled;
            Play.Frames(1);
            blinks += was != insert.enabled ? 1 : 0;
            logos.Add(Play.Find<Image>().sprite);
        }
        Assert.True(blinks >= 2);
        Assert.Equal(4, logos.Count); // null, then the three sprites
        Play.Script("tap Submit", "wait 1");
        Assert.Equal(1, Application.loadedLevel);

        // Already signed in, there is no sign-in answer: the title itself asks for the name.
        Play.Load("Title");
        Play.Find<GameJoltApiTestScript>().signIn("Ann", "token");
        Play.Frames(3);
        Assert.True(Play.Find<PlayerNameWindow>().m_NameCanvas.enabled);
    }

    // Name rules: first frame's keys skipped, letters/digits only, three at most, Backspace stops at empty, no start without a name.
    [Fact]
    public void NameFieldTakesThreeLettersOrDigits()
    {
        Play.Load("Title");
        Play.Script("type Q", "wait 1", "type a-1!bcd", "wait 1");
        PlayerNameWindow window = Play.Find<PlayerNameWindow>();
        Assert.Equal("a1b", window.m_NameInputField.text);
        Play.Script("tap Backspace");
        Assert.Equal("a1", window.m_NameInputField.text);
        Assert.Equal(window.m_NotSelectedColor, window.m_EnterText.color);
        Play.Script("wait 1", "tap Backspace", "wait 1", "tap Backspace", "wait 1", "tap Backspace", "type Z", "wait 1");
        Assert.Equal("Z", window.m_NameInputField.text);
        Play.Script("tap Submit", "wait 1");
        Assert.Equal("Player name too short.", window.errorMessage.text);
        Assert.True(window.errorMessage.enabled);
        Assert.Equal(0, Application.loadedLevel);
        Assert.False(PlayerPrefs.HasKey("playerName"));
    }

    // 1024 by 1280 full screen and a 3:4 pillarbox; a taller window gets a letterbox.
    [Fact]
    public void ScreenIsSetAndCameraBoxedToThreeByFour()
    {
        Play.Load("Title");
        Play.Frames(1);
        Assert.Equal((1024, 1280, true), (Screen.width, Screen.height, Screen.fullScreen));
        Rect r = Play.Find<Camera>().rect;
        Assert.Equal(0.9375f, r.width, 4);
        Assert.Equal(0.0312f, r.x, 3);
        Assert.Equal((0f, 1f), (r.y, r.height));

        Play.Load("Game");
        Screen.SetResolution(600, 1200, false);
        Play.Frames(1);
        r = Play.Find<AspectRatio>().GetComponent<Camera>().rect;
        Assert.Equal(0.6667f, r.height, 3);
        Assert.Equal(0.1667f, r.y, 3);
        Assert.Equal((0f, 1f), (r.x, r.width));
    }

    // The last life shows INSERT COIN, hides the ship, stops the waves; Submit reloads Game.
    [Fact]
    public void LastLifeEndsTheGameAndSubmitRestarts()
    {
        Play.Load("Game");
        Play.Frames(1);
        Player player = Play.Find<Player>();
        EnnemyManager waves = Play.Find<EnnemyManager>();
        while (player.DeathManager.m_LifeLeft > 0)
        {
            player.DeathManager.SetDead();
            Play.Frames(250);
        }
        Assert.True(GameStateManager.getIstance().m_InsertCoinText.gameObject.activeSelf);
        Assert.False(player.gameObject.activeSelf);
        Assert.False(waves.gameObject.activeSelf);
        Play.Script("tap Submit", "wait 1");
        Assert.True(player == null);
        Assert.Equal(3, Play.Find<Player>().DeathManager.m_LifeLeft);
        Assert.False(GameStateManager.getIstance().m_InsertCoinText.gameObject.activeSelf);
    }

    // Restart waits the minimum time: Submit or three touches before it do nothing, two touches never restart.
    [Fact]
    public void RestartWaitsTheMinimumTime()
    {
        Play.Load("Game");
        Play.Frames(1);
        GameStateManager state = GameStateManager.getIstance();
        GameOver();
        Play.Script("wait 60", "tap Submit", "touch 3", "wait 2");
        Assert.False(state == null);
        Play.Script("wait 70", "touch 2", "wait 2");
        Assert.False(state == null);
        Play.Script("touch 3", "wait 2");
        Assert.True(state == null);
        Assert.Equal(1, Application.loadedLevel);
    }

    // Game over posts the score under the stored name; the answers bring the ten best as rows and
    // show the new best on the game-over screen; the best is kept.
    [Fact]
    public void GameOverPostsScoreAndShowsTheTenBest()
    {
        Play.Load("Game");
        Play.Find<GameJoltApiTestScript>().TableId = 9150;
        PlayerPrefs.SetString("playerName", "ZED");
        Play.Frames(1);
        Player player = Play.Find<Player>();
        for (int i = 0; i < 11; i++)
        {
            player.AddPointsInstant(100);
            GameOver();
        }
        Play.Frames(2);
        LeaderBoardManager board = Play.Find<LeaderBoardManager>();
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(("ZED", (1100 - i * 100).ToString()), (board.Names[i].text, board.Scores[i].text));
        }
        Assert.Equal(1100, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal("1100", board.PlayerBest.text);
        Play.Script("wait 130", "tap Submit", "wait 1");
        Assert.Equal("1100", Play.Find<LeaderBoardManager>().PlayerBest.text);
    }

    // Rows: NAME VALUE split at the first space, no or leading space all in the score, null takes no row, extra rows dropped.
    [Fact]
    public void LeaderBoardRowsSplitNameAndValue()
    {
        Play.Load("Title");
        Play.Frames(1);
        LeaderBoardManager board = Play.Find<LeaderBoardManager>();
        string[] texts = { "ZED 500", "NOSPACE", " LEAD 3", null, "AB CD 7", "P0 0", "P1 1", "P2 2", "P3 3", "P4 4", "P5 5", "P6 6", "P7 7" };
        Score[] scores = new Score[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            scores[i] = texts[i] == null ? null : new Score { Text = texts[i] };
        }
        board.update(scores);
        string[] names = { "ZED", "", "", "AB", "P0", "P1", "P2", "P3", "P4", "P5" };
        string[] values = { "500", "NOSPACE", " LEAD 3", "CD 7", "0", "1", "2", "3", "4", "5" };
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal((names[i], values[i]), (board.Names[i].text, board.Scores[i].text));
        }
    }

    // Best score: nobody signed in shows the PlayerPrefs best, a lower score keeps it; a signed-in user sees their own.
    [Fact]
    public void BestScoreIsLocalForGuestsAndOwnWhenSignedIn()
    {
        Play.Load("Game");
        Play.Find<GameJoltApiTestScript>().TableId = 9151;
        PlayerPrefs.SetInt("BestScore", 700);
        Play.Frames(1);
        LeaderBoardManager board = Play.Find<LeaderBoardManager>();
        Assert.Equal("700", board.PlayerBest.text);
        Play.Find<Player>().AddPointsInstant(650);
        GameOver();
        Play.Frames(2);
        Assert.Equal(700, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal("700", board.PlayerBest.text);

        Play.Load("Game");
        Play.Find<GameJoltApiTestScript>().TableId = 9151;
        PlayerPrefs.SetInt("BestScore", 700);
        Play.Find<GameJoltApiTestScript>().signIn("Ann", "token");
        Play.Frames(1);
        Play.Find<Player>().AddPointsInstant(500);
        GameOver();
        Play.Frames(2);
        board = Play.Find<LeaderBoardManager>();
        Assert.Equal("500", board.PlayerBest.text);
        Assert.Equal(("AAA", "650"), (board.Names[0].text, board.Scores[0].text));
    }

    // Escape opens on No, Horizontal switches to Yes, Submit on Yes quits.
    [Fact]
    public void PauseMenuQuitsOnYes()
    {
        Play.Load("Game");
        Play.Script("wait 2", "tap Escape");
        ExitKey exit = Play.Find<ExitKey>();
        Assert.True(Panel("m_ExitPannel").activeSelf && Panel("m_ExitPannelLog").activeSelf);
        Assert.Equal(exit.m_SelectedColor, exit.m_TextNo.color);
        Play.Script("tap Horizontal");
        Assert.Equal(exit.m_SelectedColor, exit.m_TextYes.color);
        Assert.Equal(exit.m_NotSelectedColor, exit.m_TextNo.color);
        Assert.False(Host.Quit);
        Play.Script("tap Submit");
        Assert.True(Host.Quit);
    }

    // Pause switches: a held axis switches once, Submit on No returns, B or Escape returns; none quits.
    [Theory]
    [InlineData("tap Submit")]
    [InlineData("tap B")]
    [InlineData("tap Escape")]
    public void PauseMenuReturnsToGame(string key)
    {
        Play.Load("Game");
        ExitKey exit = Play.Find<ExitKey>();
        Play.Script("wait 2", "tap Escape", "axis Horizontal 1", "wait 4");
        Assert.Equal(exit.m_SelectedColor, exit.m_TextYes.color);
        Play.Script("axis Horizontal 0", "wait 1", "axis Horizontal -1", "wait 1", "axis Horizontal 0", key);
        Assert.Equal(exit.m_SelectedColor, exit.m_TextNo.color);
        Assert.False(Panel("m_ExitPannel").activeSelf || Panel("m_ExitPannelLog").activeSelf);
        Play.Script("wait 1", "tap Submit");
        Assert.False(Host.Quit);
    }

    // T saves Screen_N.png; auto mode saves Bullets_N.png every m_SkipFrame frames.
    [Fact]
    public void ScreenshotsAreSaved()
    {
        string[] files = { "Screen_0.png", "Screen_1.png", "Bullets_2.png", "Bullets_3.png", "Bullets_4.png" };
        try
        {
            Play.Load("Game");
            Play.Script("wait 1", "tap T", "wait 1", "tap T");
            CaptureScreenShot capture = Play.Find<CaptureScreenShot>();
            capture.m_Auto = true;
            capture.m_SkipFrame = 5;
            Play.Frames(14);
            for (int i = 0; i < files.Length; i++)
            {
                Assert.Equal(i < 4, File.Exists(files[i]));
            }
        }
        finally
        {
            foreach (string f in files)
            {
                File.Delete(f);
            }
        }
    }

    // The boss result panel and the brief show appear, a new call restarts the time, then they hide.
    [Fact]
    public void BossResultAndBriefShowHideAfterTheirTime()
    {
        Play.Load("Game");
        Play.Frames(1);
        EndBossManager result = Play.Find<EndBossManager>();
        Renderer warning = ShowAndHide.INSTANCE.GetComponent<Renderer>();
        Assert.False(warning.enabled);
        result.DisplayBossResult();
        ShowAndHide.INSTANCE.Show();
        Play.Frames(40);
        ShowAndHide.INSTANCE.Show();
        Play.Frames(50);
        Assert.True(warning.enabled);
        Play.Frames(15);
        Assert.False(warning.enabled);
        Play.Frames(15);
        result.DisplayBossResult();
        Play.Frames(170);
        Assert.True(result.m_Pannel.activeSelf);
        Play.Frames(15);
        Assert.False(result.m_Pannel.activeSelf);
    }

    // I makes a thousand copies, O switches the thousand off and on, P spawns a thousand from the pool.
    [Fact]
    public void CoinPerfKeys()
    {
        Play.Load("CoinPerf");
        Play.Frames(1);
        Assert.Equal(1000, Play.All<Coin>().Length);
        Play.Script("tap I");
        Assert.Equal(2000, Play.All<Coin>().Length);
        Play.Script("tap O");
        Assert.Equal(1000, Play.All<Coin>().Length);
        Play.Script("wait 1", "tap O");
        Assert.Equal(2000, Play.All<Coin>().Length);
        Play.Script("tap P");
        Assert.Equal(2250, Play.All<Coin>().Length);
        Assert.Equal(1000, CoinsPool.INSTANCE.m_CoinsDisplayed);
    }
}
