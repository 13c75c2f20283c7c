/*
 * Builds the Title, Game and CoinPerf scenes in code and registers them with Host by name. Each
 * builder creates the objects in the order their scripts must start. Game lays out the camera,
 * HUD, managers, pools, weapons, enemies, bosses and finally the player, and returns the coin
 * prefab. CoinPerf reuses Game with enemy spawning turned off and adds a coin test on top.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using B = Build;

/// <summary>
/// The scenes Title, Game and CoinPerf, as a Unity scene would hold them: the objects, their
/// scripts and serialized fields. Scripts start in creation order, so managers come first.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        Host.AddScene("Title", Title);
        Host.AddScene("Game", () => Game(false));
        // CoinPerf is the Game scene with spawning off (dontSpawn true), plus a test object that
        // uses the coin prefab Game returns.
        Host.AddScene("CoinPerf", () =>
        {
            GameObject coin = Game(true);
            B.Add<CoinPerfTEst>(B.Obj("CoinPerfTest", null, 0, 4), "m_CoinBase", coin);
        });
    }

    static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        Text t = B.Obj(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Returns the same object, so a call can be wrapped around an object's creation.
    /// </summary>
    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static GameObject CameraObj(string name)
    {
        GameObject cam = B.Obj(name);
        cam.AddComponent<Camera>();
        return cam;
    }

    static AudioSource Music()
    {
        GameObject music = B.Obj("Music");
        AudioSource source = music.AddComponent<AudioSource>();
        music.AddComponent<PlayAudio>();
        return source;
    }

    /// <summary>
    /// The leaderboard script on its own object (its Start must run at load) and its rows of ten
    /// names, ten scores and the player's best under texts.
    /// </summary>
    static LeaderBoardManager Board(Transform texts)
    {
        // Row i is placed at y -i, with names at x -1 and scores at x 1. PlayerBest sits above
        // them at y 1.
        object[] names = new object[10];
        object[] scores = new object[10];
        for (int i = 0; i < 10; i++)
        {
            names[i] = Label("Name" + i, texts, "", -1, -i);
            scores[i] = Label("Score" + i, texts, "", 1, -i);
        }
        return B.Add<LeaderBoardManager>(B.Obj("LeaderBoard"), "Names", names, "Scores", scores, "PlayerBest", Label("PlayerBest", texts, "", 0, 1));
    }

    static void Title()
    {
        GameObject cam = CameraObj("Camera");
        cam.AddComponent<SetScreenSize>();
        cam.AddComponent<AspectRatio>();
        B.Obj("CustomDelta").AddComponent<CustomDelta>();
        // Both scenes start their state manager in RUNNING.
        B.Add<GameStateManager>(B.Obj("GameStateManager"), "m_CurrentGameState", GameStateManager.GameState.RUNNING);

        Transform ui = B.Obj("TitleCanvas").transform;
        ui.gameObject.AddComponent<Canvas>();
        B.Add<AnimateUi>(B.Obj("Logo", ui, 0, 5), "m_Sprites", new object[] { B.Sprite("Logo0"), B.Sprite("Logo1"), B.Sprite("Logo2") })
            .gameObject.AddComponent<Image>();
        LeaderBoardManager board = Board(ui);
        Text insert = Label("InsertCoin", ui, "INSERT COIN", 0, -6);
        B.Add<BlinkTextInput>(insert.gameObject, "Text", insert, "m_BlinkDelay", 0.5f, "m_BlinkEnabled", true);
        // INSERT COIN starts hidden, and the name window receives it through m_InsertCoin.
        Inactive(insert.gameObject);

        // TitleScreen updates before the name window, so the Submit that accepts a name does not also start the game.
        TitleScreen title = B.Obj("TitleScreen").AddComponent<TitleScreen>();
        GameObject names = B.Obj("NameCanvas");
        Canvas canvas = names.AddComponent<Canvas>();
        Label("NamePrompt", names.transform, "ENTER YOUR NAME", 0, 1);
        Text field = Label("NameField", names.transform, "");
        // The name window and the title screen both load the "Game" scene.
        PlayerNameWindow window = B.Add<PlayerNameWindow>(names, "m_InsertCoin", insert.gameObject, "m_NameCanvas", canvas, "m_NameInputField", field,
            "errorMessage", Label("ErrorMessage", names.transform, "", 0, -1), "m_EnterText", Label("EnterText", names.transform, "ENTER", 0, -2),
            "m_LoginText", Label("LoginText", names.transform, "", 0, -3), "m_LeveToLoad", "Game");
        B.Add<TitleScreen>(title.gameObject, "m_LeveToLoad", "Game", "m_NameWindow", window, "m_FieldName", field);
        B.Add<GameJoltApiTestScript>(B.Obj("GameJolt"), "askConnect", true, "m_NameCanvas", canvas, "m_LeaderBoard", board);
        Music();
    }

    /// <summary>
    /// Builds the Game scene and gives the coin prefab.
    /// </summary>
    static GameObject Game(bool dontSpawn)
    {
        // Two cameras are made: a main camera that shakes, and a follow camera whose target is set
        // to the player at the end.
        GameObject cam = CameraObj("MainCamera");
        cam.AddComponent<AspectRatio>();
        B.Add<CameraShake>(cam, "shakeDuration", 0.3f, "SmallshakeDuration", 0.15f, "SmallShakeAmount", 0.1f, "BigshakeDuration", 0.6f, "BigShakeAmount", 0.4f);
        GameObject follow = CameraObj("FollowCamera");
        AutoCam autoCam = follow.AddComponent<AutoCam>();
        follow.AddComponent<AutocamUpdate>();

        // This must run before Enemies and Bosses.Build, because their enemies read s_Explosion.
        s_Explosion = Explosion();
        Transform hud = B.Obj("HUD").transform;
        hud.gameObject.AddComponent<Canvas>();
        Text score = Label("Score", hud, "0", 4.5f, 7.5f);
        object[] lives = new object[3];
        for (int i = 0; i < 3; i++)
        {
            lives[i] = B.Obj("Life" + i, hud, -5.5f + i * 0.6f, 7.5f);
            ((GameObject)lives[i]).AddComponent<Image>();
        }
        Text insert = Label("InsertCoin", hud, "INSERT COIN", 0, -2);
        // GAME OVER is a child of INSERT COIN, so both show and hide together.
        Label("GameOver", insert.transform, "GAME OVER", 0, 4);
        Inactive(insert.gameObject);
        GameObject exitPanel = Inactive(B.Obj("ExitPanel", hud));
        Label("ExitQuestion", exitPanel.transform, "QUIT GAME?");
        GameObject exitLog = Inactive(B.Obj("ExitPanelLog", hud));
        GameObject result = Inactive(B.Obj("BossResult", hud));
        Label("BossResultText", result.transform, "BOSS DEFEATED");

        // Managers, in the order their Starts must run.
        B.Obj("CustomDelta").AddComponent<CustomDelta>();
        B.Add<GameStateManager>(B.Obj("GameStateManager"), "m_CurrentGameState", GameStateManager.GameState.RUNNING,
            "m_InsertCoinText", insert, "m_GameOverMinDuration", 2f);
        Transform data = B.Obj("GameData").transform;
        data.gameObject.AddComponent<LayerManager>();
        object[] borders = new object[4];
        // Each side takes four values: x, y, and then scale x, y. Top (0, 8) and Bottom (0, -8)
        // are 12 by 0.2, and Right (6, 0) and Left (-6, 0) are 0.2 by 16, which encloses a 12 by
        // 16 field.
        float[] border = { 0, 8, 12, 0.2f, 6, 0, 0.2f, 16, 0, -8, 12, 0.2f, -6, 0, 0.2f, 16 };
        string[] sides = { "Top", "Right", "Bottom", "Left" };
        for (int i = 0; i < 4; i++)
        {
            GameObject b = B.Obj("Border" + sides[i], data, border[i * 4], border[i * 4 + 1]);
            b.transform.localScale = new Vector3(border[i * 4 + 2], border[i * 4 + 3], 1);
            b.AddComponent<DrawGuizmoCube>();
            b.AddComponent<BoxCollider2D>().isTrigger = false;
            borders[i] = b.transform;
        }
        B.Add<GameData>(data.gameObject, "m_MapBorder", borders, "m_PlayerSpawns", new object[] { B.Obj("PlayerSpawn", data, 0, -5).transform },
            "m_PlayerDeathPos", B.Obj("PlayerDeathPos", data, 0, -20).transform);
        B.Obj("AchievementManager").AddComponent<AchievementManager>();
        GameObject coin = CoinPrefab();
        // The coin reserve sits at (4.5, 7.5), the same place as the Score label.
        B.Add<MiscList>(B.Obj("MiscList"), "m_Coin", coin, "m_CoinReserve", B.Obj("CoinReserve", null, 4.5f, 7.5f).transform);
        B.Add<CoinsPool>(B.Obj("CoinsPool"), "m_Generate", true, "m_CoinBase", coin);
        Pools();
        Weapons();
        // The boss waypoints are built before the enemies. Bosses.Build needs the EnnemyManager
        // that Enemies returns, so it must come after.
        Bosses.BuildWayPoints();
        EnnemyManager enemies = Enemies(dontSpawn);
        Bosses.Build(enemies);
        B.Add<EndBossManager>(B.Obj("EndBossManager"), "m_Pannel", result, "m_DisplayTime", 3f);
        B.Add<ExitKey>(B.Obj("ExitKey"), "m_ExitPannel", exitPanel, "m_ExitPannelLog", exitLog, "m_TextYes", Label("Yes", exitLog.transform, "YES", -1),
            "m_TextNo", Label("No", exitLog.transform, "NO", 1), "m_Music", Music());
        // The leaderboard rows are placed under INSERT COIN, so they appear with the game-over
        // text.
        LeaderBoardManager board = Board(insert.transform);
        B.Add<GameJoltApiTestScript>(B.Obj("GameJolt"), "askConnect", false, "m_LeaderBoard", board);
        B.Add<SpawnCollectible>(B.Obj("SpawnCollectible"), "m_WeaponCollectible", s_WeaponCollectible);
        B.Obj("CaptureScreenShot").AddComponent<CaptureScreenShot>();
        B.Add<TilingBG>(B.SpriteObj("Background"), "m_Speed", new Vector2(0, 0.1f));
        B.Add<ShowAndHide>(B.SpriteObj("Warning", null, 0, 3), "m_ShowTime", 1f);

        // The player is built last and gets the HUD score text and life images made above. It is
        // then set as the follow camera's target.
        Player player = Ship(score, lives);
        autoCam.SetTarget(player.transform);
        return coin;
    }
}
