/*
 * Drives enemy and boss spawning as timed coroutines on a single manager object. Start registers
 * for game-state callbacks, builds the reversed and column paths, then launches the first wave.
 * Each wave method starts many SpawnChenille coroutines at once, so every delay argument is an
 * absolute time from the moment the wave was launched, and each wave ends with a SpawnBoss
 * coroutine. Each call to NotifyBossFinished advances m_BossFinishedCount, drops bonuses and
 * launches the next wave. After the fourth boss the counter wraps to 0 and m_EndGamesCount rises,
 * which enlarges later spawn counts and GetEnnemyLifeMultiplicator. All waits step by
 * CustomDelta.INSTANCE.GetDeltaTime and yield WaitForEndOfFrame, and OnGameOver stops every
 * pending coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements the game-state listener so that the registration in Start routes game over, pause and
/// restart events here.
/// </summary>
public class EnnemyManager : MonoBehaviour, GameStateManager.OnGameStateChangeListener
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it is null for any code that reads it before this
    /// object's Start has run.
    /// </summary>
    public static EnnemyManager INSTANCE;
    /// <summary>
    /// When true, Start launches no wave, so no wave spawns until NotifyBossFinished is called.
    /// </summary>
    public  bool                m_DontSpawnEnything;
    /// <summary>
    /// Makes Start run its inline test pattern instead of SpawnWaveType00; it is read only in
    /// Start, so changing it later has no effect.
    /// </summary>
    public bool                 m_TestPattern = false;

    /// <summary>
    /// Scene patrols passed to the PatrolBetweenTwoPoints overload of SpawnChenille, where TrueInit
    /// configures each spawned enemy's own patrol from them; indices 0 to 5 are used, so at least
    /// six entries are needed.
    /// </summary>
    [SerializeField] PatrolBetweenTwoPoints[]   m_PatrolPoints;

    [SerializeField] GameObject                 m_TetrisBoss;
    [SerializeField] GameObject                 m_DonkeyBoss;
    [SerializeField] GameObject                 m_PacManBoss;
    [SerializeField] GameObject                 m_SnakeBoss;

    /// <summary>
    /// NotifyBossFinished uses both index 0 and index 1, so at least two points are needed.
    /// </summary>
    [SerializeField] Transform[]                m_SpawnBonus;
    [SerializeField] GameObject                 m_WeaponCollectible;
    [SerializeField] GameObject                 m_LifeCollectible;

    [SerializeField] GameObject                 m_BaseEnnemy;
    [SerializeField] GameObject                 m_Tourbilol;
    [SerializeField] GameObject                 m_Mines;
    [SerializeField] GameObject                 m_TetrisLine;

    /// <summary>
    /// Spawned one cell at a time by GenerateTetrisGridArray; like m_TetrisLine, it is exempt from
    /// the per-cycle count scaling in SpawnChenille.
    /// </summary>
    [SerializeField] GameObject                 m_TetrisBlockUnbreakable;

    [SerializeField] Transform[]                m_Path0;
    [SerializeField] Transform[]                m_Path1;

    [SerializeField] Transform[]                m_PathMines0;
    [SerializeField] Transform[]                m_PathMines1;
    [SerializeField] Transform[]                m_PathMines2;
    [SerializeField] Transform[]                m_PathMines3;
    [SerializeField] Transform[]                m_PathMines4;

    /// <summary>
    /// Twelve column paths, gathered into m_FullArray in Start so that a grid cell's column index
    /// selects its path.
    /// </summary>
    [SerializeField] Transform[]                m_PathArray0;
    [SerializeField] Transform[]                m_PathArray1;
    [SerializeField] Transform[]                m_PathArray2;
    [SerializeField] Transform[]                m_PathArray3;
    [SerializeField] Transform[]                m_PathArray4;
    [SerializeField] Transform[]                m_PathArray5;
    [SerializeField] Transform[]                m_PathArray6;
    [SerializeField] Transform[]                m_PathArray7;
    [SerializeField] Transform[]                m_PathArray8;
    [SerializeField] Transform[]                m_PathArray9;
    [SerializeField] Transform[]                m_PathArray10;
    [SerializeField] Transform[]                m_PathArray11;

    /// <summary>
    /// Not serialized: Start fills it with the first two waypoints of m_PathCenterLtR in reverse
    /// order, so enemies run the same segment the other way.
    /// </summary>
    Transform[]                                 m_PathCenterRtL = new Transform[2];
    [SerializeField] Transform[]                m_PathCenterLtR;
        
    /// <summary>
    /// Built in Start the same way, from the first two waypoints of m_PathTOPLtR reversed.
    /// </summary>
    Transform[]                                 m_PathTOPRtL = new Transform[2];
    [SerializeField] Transform[]                m_PathTOPLtR;

    public  GameObject                          m_LifeBar;
    /// <summary>
    /// Bar of the last boss spawned with UseLifeBar; NotifyBossFinished tells it to disappear.
    /// </summary>
    GameObject                                  m_CurentLifeBar = null;

    /// <summary>
    /// Position inside the current four-boss cycle, from 0 to 3 between calls; NotifyBossFinished
    /// uses it to pick the next wave.
    /// </summary>
    public  int                                 m_BossFinishedCount;

    /// <summary>
    /// Number of completed four-boss cycles; it scales enemy counts in both SpawnChenille overloads
    /// and the result of GetEnnemyLifeMultiplicator.
    /// </summary>
    private int                                 m_EndGamesCount     = 0;

    public List<Ennemy>                         m_EnnemyList = new List<Ennemy>();
    public List<BlockBulletsVertical>           m_BlockBulletFriendlyItems = new List<BlockBulletsVertical>();

    public  float                               m_TimeBetweenWaves = 10.0f;
    private float                               m_CurTimeBetweenWaves = 10.0f;

    /// <summary>
    /// GetEnnemyLifeMultiplicator adds this amount once per completed cycle.
    /// </summary>
    public  float                               m_HealthMultPerEndGame = 0.5f;

    /// <summary>
    /// Jagged array of the twelve column paths, indexed by grid column in GenerateTetrisGridArray;
    /// it must be filled by Start before any grid is generated.
    /// </summary>
    Transform[][]                               m_FullArray = new Transform[12][];
    private bool                                m_UpdateCoroutines = true;

    /// <summary>
    /// StopAllCoroutines cancels every pending delay, spawn and boss started here. Deactivating the
    /// object makes NotifyBossFinished ignore later calls, so no new wave or bonus appears after
    /// game over.
    /// </summary>
    public void     OnGameOver()
    {
        m_UpdateCoroutines = false;
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// No work is done here; spawn timers advance only by CustomDelta's delta time.
    /// </summary>
    public void     OnGameEnterPause()
    {

    }

    public void     OnGameLeavePause()
    {

    }

    public void     OnGameRestart()
    {

    }

    /// <summary>
    /// Grows linearly with completed cycles: with the default 0.5 it returns 0 during the first
    /// cycle, 0.5 after one cycle and 1.0 after two.
    /// </summary>
    public float        GetEnnemyLifeMultiplicator()
    {
        return m_EndGamesCount * m_HealthMultPerEndGame;
    }

    /// <summary>
    /// Opening wave of the first cycle, launched only from Start, so m_EndGamesCount is still 0 and
    /// no count is scaled. All coroutines start together, so the Donkey boss appears at 70 seconds,
    /// after the last group scheduled from 63 seconds.
    /// </summary>
    private void    SpawnWaveType00()
    {
        // The PatrolBetweenTwoPoints overload: 15 base enemies 0.4 seconds apart after a 2 second
        // delay, so the first spawns at 2.4 seconds and the last at 2 + 15 * 0.4 = 8.0.
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.4f, m_PatrolPoints[1], 15, 4.0f, 2.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.4f, m_PatrolPoints[2], 15, 4.0f, 2.0f));
        // Passes false for DestroyOnLastWayPoint, which the spawned patrol receives as
        // m_DestroyItemOnReachLastWP.
        StartCoroutine(SpawnChenille(m_Tourbilol, 0.4f, m_PatrolPoints[0], 1, 2.0f, 11.0f, false));
        // Stays at three lines in every cycle, because SpawnChenille exempts m_TetrisLine from
        // scaling.
        StartCoroutine(SpawnChenille(m_TetrisLine, 2.0f, m_PathMines2, 3, 3.0f, 26.0f, true, 4.0f));

        // A base enemy on each of the five mine lanes, staggered from 32.5 to 33.5 seconds. Each
        // is followed half a second later by a mine on the same lane; MineTime only reaches
        // prefabs that have an EnnemyMine.
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines0, 1, 2.0f, 33.5f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines1, 1, 2.0f, 33.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines2, 1, 2.0f, 32.5f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines3, 1, 2.0f, 33.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines4, 1, 2.0f, 33.5f, true, 4.0f));

        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines0, 1, 2.0f, 34.0f, true, 5.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines1, 1, 2.0f, 33.5f, true, 5.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 1, 2.0f, 33.0f, true, 5.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines3, 1, 2.0f, 33.5f, true, 5.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines4, 1, 2.0f, 34.0f, true, 5.0f));

        // m_PathTOPRtL is the reversed copy built in Start, which fills it before any wave is
        // launched.
        StartCoroutine(SpawnChenille(m_Mines, 0.200f, m_PathTOPRtL, 10, 3.0f, 40.0f, true, 2.6f));
        StartCoroutine(SpawnChenille(m_Mines, 0.200f, m_PathTOPLtR, 10, 3.0f, 45.0f, true, 2.6f));


        // Base enemies and mines start at 51 and 51.5 seconds, then ten enemies on each of m_Path0
        // and m_Path1 start from 52 seconds.
        SpawnFourche(51.0f);

        StartCoroutine(SpawnChenille(m_Mines, 0.25f, m_PathMines2, 15, 3.0f, 58.0f, true, 2.6f));
        StartCoroutine(SpawnChenille(m_TetrisLine, 0.225f, m_PathMines2, 4, 4.0f, 63.0f, true, 4.0f));
        // The boss delay runs on the same timer as the spawns, so the boss arrives at 70 seconds
        // whether or not earlier enemies are still present.
        StartCoroutine(SpawnBoss(m_DonkeyBoss, 70.0f));
    }

    /// <summary>
    /// Wave after the first boss of every cycle. Its counts are scaled by m_EndGamesCount: for
    /// example, the 15 enemies on m_PathCenterLtR become 22 in the second cycle (15 + 15 * 0.5 =
    /// 22.5, truncated).
    /// </summary>
    private void    SpawnWaveType01()
    {
        // A delay of 0 skips the wait loop, so each of these five mines appears one interval, 1
        // second, after launch.
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines0, 1, 1.0f, 0.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines1, 1, 1.0f, 0.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 1, 1.0f, 0.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines3, 1, 1.0f, 0.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines4, 1, 1.0f, 0.0f, true, 4.0f));

        // A single Tourbilol spawns after the 5 second delay plus the 5 second interval, at 10
        // seconds.
        StartCoroutine(SpawnChenille(m_Tourbilol, 5.0f,  m_PatrolPoints[3], 1, 1.0f, 5.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f, m_PathCenterLtR, 15, 4.0f, 15.0f, true));

        StartCoroutine(SpawnChenille(m_TetrisLine, 2.0f, m_PathMines2, 3, 5.0f, 22.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 5, 3.0f, 25.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines2, 5, 3.0f, 24.75f, true, 4.0f));

        StartCoroutine(SpawnChenille(m_TetrisLine, 0.25f, m_PathMines2, 4, 4.0f, 35.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 0.25f, m_PathTOPRtL, 30, 4.0f, 40.5f, true, 3.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.3f, m_Path0, 30, 4.0f, 55.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.3f, m_Path1, 30, 4.0f, 55.0f, true, 4.0f));
        // With UseLifeBar false no bar is created and m_CurentLifeBar keeps its previous value.
        StartCoroutine(SpawnBoss(m_TetrisBoss, 70.0f, false));
    }

    /// <summary>
    /// Same schedule as SpawnWaveType01, apart from an extra 30 base enemies on m_PathTOPRtL at 40
    /// seconds and a MineTime of 4 instead of 3 for the top-lane mines.
    /// </summary>
    private void    SpawnTestPattern()
    {
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines0, 1, 1.0f, 0.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines1, 1, 1.0f, 0.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 1, 1.0f, 0.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines3, 1, 1.0f, 0.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines4, 1, 1.0f, 0.0f, true, 4.0f));

        StartCoroutine(SpawnChenille(m_Tourbilol, 5.0f, m_PatrolPoints[3], 1, 1.0f, 5.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f, m_PathCenterLtR, 15, 4.0f, 15.0f, true));

        StartCoroutine(SpawnChenille(m_TetrisLine, 2.0f, m_PathMines2, 3, 5.0f, 22.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 5, 3.0f, 25.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines2, 5, 3.0f, 24.75f, true, 4.0f));

        StartCoroutine(SpawnChenille(m_TetrisLine, 0.25f, m_PathMines2, 4, 4.0f, 35.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.25f, m_PathTOPRtL, 30, 4.0f, 40.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 0.25f, m_PathTOPRtL, 30, 4.0f, 40.5f, true, 4.0f));

        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.3f, m_Path0, 30, 4.0f, 55.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.3f, m_Path1, 30, 4.0f, 55.0f, true, 4.0f));
        StartCoroutine(SpawnBoss(m_TetrisBoss, 70.0f, false));
    }

    /// <summary>
    /// Advances the cycle: wraps the count at four, drops bonuses, then starts the wave for the new
    /// count. The wrap and the m_EndGamesCount increment come first, so the count 0 block below
    /// serves as the opening wave of every later cycle with scaled counts. The first cycle's
    /// opening wave is launched from Start instead.
    /// </summary>
    public void     NotifyBossFinished(bool SpawnBonus = true)
    {
        // The object is inactive after OnGameOver, so a late call spawns nothing.
        if (!gameObject.activeSelf)
            return;
        Debug.Log("boss finished");
        if (m_CurentLifeBar != null)
            m_CurentLifeBar.GetComponent<LifeBarBoss>().Dissapear();
        m_BossFinishedCount++;

        // The fourth boss closes the cycle: first-cycle achievements are checked for player 0,
        // then the count resets to 0 and the finished cycle is counted.
        if (m_BossFinishedCount == 4)
        {
            // Only at the end of the first cycle: a real score of 0 and zero weapon upgrades each
            // unlock their own achievement.
            if (m_EndGamesCount == 0)
            {
                if (GameData.INSTANCE.m_Players[0].ScoreManager.GetRealScore() == 0)
                    AchievementManager.INSTANCE.SetNoCoinsOnFirstCycleAchievement();
                if (GameData.INSTANCE.m_Players[0].WaponManager.GetUpgradeCount() == 0)
                    AchievementManager.INSTANCE.SetNoWeaponOnFirstCycleAchievement();
            }
            m_BossFinishedCount = 0;
            m_EndGamesCount++;
        }
        if (SpawnBonus)
        {
            // During the first cycle with fewer than three lives left, one drop is a life at point
            // 1. Otherwise both drops are weapons. Because m_EndGamesCount was already incremented
            // above, the fourth boss of the first cycle gives two weapons.
            if (m_EndGamesCount == 0 && GameData.INSTANCE.m_Players[0].DeathManager.m_LifeLeft < 3)
            {
                GameObject spawned = Instantiate(m_LifeCollectible);
                spawned.transform.position = m_SpawnBonus[1].position;
                spawned = Instantiate(m_WeaponCollectible);
                spawned.transform.position = m_SpawnBonus[0].position;
            }
            else
            {
                GameObject spawned = Instantiate(m_WeaponCollectible);
                spawned.transform.position = m_SpawnBonus[0].position;
                spawned = Instantiate(m_WeaponCollectible);
                spawned.transform.position = m_SpawnBonus[1].position;
            }
        }

        // Count 0 here means the fourth boss just closed a cycle, so m_EndGamesCount is at least
        // 1. Every non-Tetris count in this block is scaled: 15 becomes 22 in the second cycle and
        // 30 in the third.
        if (m_BossFinishedCount == 0)
        {
            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines0, 1, 1.0f, 0.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines1, 1, 1.0f, 0.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 1, 1.0f, 0.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines3, 1, 1.0f, 0.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines4, 1, 1.0f, 0.0f, true, 4.0f));

            // The PatrolBetweenTwoPoints overload scales by 0.25 per cycle instead, so a count of
            // 1 stays 1 until m_EndGamesCount reaches 4 (1 + 1 * 1.0 = 2).
            StartCoroutine(SpawnChenille(m_Tourbilol, 5.0f,  m_PatrolPoints[4], 1, 2.0f, 4.0f, false));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines1, 4, 2.0f, 12.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,      1.0f, m_PathMines1, 4, 2.0f, 12.5f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines3, 4, 2.0f, 12.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,      1.0f, m_PathMines3, 4, 2.0f, 12.5f, true, 4.0f));

            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f, m_PathCenterLtR, 15, 4.0f, 18.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f,  m_PathCenterRtL, 15, 4.0f, 18.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f,  m_PathCenterRtL, 15, 4.0f, 24.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_TetrisLine, 2.0f,  m_PathMines2,     4, 5.0f, 25.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,      2.0f,  m_PathMines2,     5, 5.0f, 26.0f, true, 1.5f));

            // Patrol overload again: 10 becomes 12 in the second cycle (10 + 2.5 = 12.5,
            // truncated).
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.4f,  m_PatrolPoints[5], 10, 3.0f, 40.0f, true));
            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathCenterLtR,    1, 3.0f, 45.0f, true, 1.0f));
            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathCenterRtL,    1, 3.0f, 45.0f, true, 1.0f));
            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathMines0,       1, 3.0f, 47.0f, true, 1.0f));
            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathMines4,       1, 3.0f, 47.0f, true, 1.0f));
            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathMines1,       1, 3.0f, 48.0f, true, 1.0f));
            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathMines3,       1, 3.0f, 48.0f, true, 1.0f));
            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathMines3,       4, 3.0f, 49.0f, true, 1.0f));

            // An interval of 0 skips the per-spawn wait, so the single line appears as soon as the
            // 35 second delay ends.
            StartCoroutine(SpawnChenille(m_TetrisLine,  0.0f, m_PathMines2, 1, 6.0f, 35.0f, true, 4.0f));

            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines0, 1, 3.0f, 53.75f, true, 2.0f));
            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines1, 1, 3.0f, 53.5f,  true, 2.0f));
            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 1, 3.0f, 53.0f,  true, 2.0f));
            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines3, 1, 3.0f, 53.5f,  true, 2.0f));
            StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines4, 1, 3.0f, 53.75f, true, 2.0f));
            // The mines above are due at 54 to 54.75 seconds; the grid's first row follows at
            // 55.5, and later rows come half a second apart.
            TetrisArrayCustom(55.0f);

            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathCenterLtR,    1, 1.5f, 60.0f, true, 5.0f));
            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathCenterRtL,    1, 1.5f, 64.0f, true, 5.0f));
            StartCoroutine(SpawnChenille(m_Mines,      0.5f,  m_PathCenterLtR,    1, 1.5f, 67.0f, true, 5.0f));

            StartCoroutine(SpawnChenille(m_Mines,      3.0f,  m_Path0,      3, 1.0f, 75.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,      3.0f,  m_Path1,      3, 1.0f, 75.0f, true, 4.0f));
            // The boss delay of 72 is shorter than the mine groups scheduled from 75 seconds
            // (first spawns at 78), so those mines arrive after the boss.
            StartCoroutine(SpawnBoss(m_DonkeyBoss, 72.0f));
        }

        if (m_BossFinishedCount == 1)
            SpawnWaveType01();

        // Wave after the second boss of the cycle, ending with m_PacManBoss at 70 seconds.
        if (m_BossFinishedCount == 2)
        {
            StartCoroutine(SpawnChenille(m_Mines,       1.0f, m_PathMines0, 1,     1.0f, 0.0f,  true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,       1.0f, m_PathMines1, 1,     1.0f, 0.0f,  true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,       1.0f, m_PathMines2, 1,     1.0f, 0.0f,  true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,       1.0f, m_PathMines3, 1,     1.0f, 0.0f,  true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,       1.0f, m_PathMines4, 1,     1.0f, 0.0f,  true, 4.0f));
        
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines2, 4, 2.0f, 7.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,      1.0f, m_PathMines2, 4, 2.0f, 7.5f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.4f, m_Path0,     15, 4.0f, 8.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.4f, m_Path1,     15, 4.0f, 8.0f, true, 4.0f));

            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f,  m_PathCenterLtR, 15, 4.0f, 18.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.3f,  m_PathCenterLtR, 30, 4.0f, 20.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f,  m_PathCenterRtL, 15, 4.0f, 24.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_TetrisLine, 2.0f,  m_PathMines2, 4,     5.0f, 25.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines,      5.0f,  m_PathMines2, 3,     1.0f, 27.5f, true, 4.0f));

            StartCoroutine(SpawnChenille(m_TetrisLine, 0.25f, m_PathMines2, 4, 4.0f, 35.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.25f, m_PathTOPRtL, 30, 4.0f, 40.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_Mines, 0.25f, m_PathTOPRtL, 30, 4.0f, 40.5f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.5f, m_Path0, 30, 4.0f, 50.0f, true, 4.0f));
            StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.5f, m_Path1, 30, 4.0f, 50.0f, true, 4.0f));
            StartCoroutine(SpawnBoss(m_PacManBoss, 70.0f));

        }

        // After the third boss only m_SnakeBoss is scheduled, 10 seconds later; the next call
        // counts as the fourth boss and wraps the cycle.
        if (m_BossFinishedCount == 3)
        {
            StartCoroutine(SpawnBoss(m_SnakeBoss, 10.0f));
        }

    }

    /// <summary>
    /// Registers for game-state callbacks, builds the derived paths, then launches the first wave
    /// unless spawning is disabled.
    /// </summary>
    void    Start()
    {
        GameStateManager.getIstance().addGameStateChangeListener(this);
        
        // m_PathCenterLtR and m_PathTOPLtR need at least two waypoints. Only the first two are
        // reversed, so any further waypoints are not part of the right-to-left paths.
        m_PathCenterRtL[0] = m_PathCenterLtR[1];
        m_PathCenterRtL[1] = m_PathCenterLtR[0];

        m_PathTOPRtL[0] = m_PathTOPLtR[1];
        m_PathTOPRtL[1] = m_PathTOPLtR[0];
        
        INSTANCE = this;
        // Index i holds m_PathArray i, which GenerateTetrisGridArray treats as grid column i.
        m_FullArray[0] = m_PathArray0;
        m_FullArray[1] = m_PathArray1;
        m_FullArray[2] = m_PathArray2;
        m_FullArray[3] = m_PathArray3;
        m_FullArray[4] = m_PathArray4;
        m_FullArray[5] = m_PathArray5;
        m_FullArray[6] = m_PathArray6;
        m_FullArray[7] = m_PathArray7;
        m_FullArray[8] = m_PathArray8;
        m_FullArray[9] = m_PathArray9;
        m_FullArray[10] = m_PathArray10;
        m_FullArray[11] = m_PathArray11;

        m_CurTimeBetweenWaves = m_TimeBetweenWaves;

        if (m_DontSpawnEnything == false)
        {
            // Matches the count 0 wave in NotifyBossFinished apart from some mine lanes and
            // timings between 55 and 68 seconds. It runs in the first cycle, so its counts are
            // unscaled.
            if (m_TestPattern)
            {
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines0, 1, 1.0f, 0.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines1, 1, 1.0f, 0.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 1, 1.0f, 0.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines3, 1, 1.0f, 0.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines4, 1, 1.0f, 0.0f, true, 4.0f));

                StartCoroutine(SpawnChenille(m_Tourbilol, 5.0f, m_PatrolPoints[4], 1, 2.0f, 4.0f, false));
                StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines1, 4, 2.0f, 12.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines1, 4, 2.0f, 12.5f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines3, 4, 2.0f, 12.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines3, 4, 2.0f, 12.5f, true, 4.0f));

                StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f, m_PathCenterLtR, 15, 4.0f, 18.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f, m_PathCenterRtL, 15, 4.0f, 18.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.2f, m_PathCenterRtL, 15, 4.0f, 24.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_TetrisLine, 2.0f, m_PathMines2, 4, 5.0f, 25.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_Mines, 2.0f, m_PathMines2, 5, 5.0f, 26.0f, true, 1.5f));

                StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.4f, m_PatrolPoints[5], 10, 3.0f, 40.0f, true));
                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathCenterLtR, 1, 3.0f, 45.0f, true, 1.0f));
                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathCenterRtL, 1, 3.0f, 45.0f, true, 1.0f));
                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathMines0, 1, 3.0f, 47.0f, true, 1.0f));
                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathMines4, 1, 3.0f, 47.0f, true, 1.0f));
                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathMines1, 1, 3.0f, 48.0f, true, 1.0f));
                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathMines3, 1, 3.0f, 48.0f, true, 1.0f));
                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathMines3, 4, 3.0f, 49.0f, true, 1.0f));

                StartCoroutine(SpawnChenille(m_TetrisLine, 0.0f, m_PathMines2, 1, 6.0f, 35.0f, true, 4.0f));

                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines0, 1, 3.0f, 55.75f, true, 2.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines1, 1, 3.0f, 55.5f, true, 2.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 1, 3.0f, 55.0f, true, 2.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines3, 1, 3.0f, 55.5f, true, 2.0f));
                StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines4, 1, 3.0f, 55.75f, true, 2.0f));
                TetrisArrayCustom(55.0f);

                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathCenterLtR, 1, 1.5f, 60.0f, true, 5.0f));
                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathCenterLtR, 1, 1.5f, 64.0f, true, 5.0f));
                StartCoroutine(SpawnChenille(m_Mines, 0.5f, m_PathCenterLtR, 1, 1.5f, 68.0f, true, 5.0f));

                StartCoroutine(SpawnChenille(m_Mines, 3.0f, m_Path0, 3, 1.0f, 75.0f, true, 4.0f));
                StartCoroutine(SpawnChenille(m_Mines, 3.0f, m_Path1, 3, 1.0f, 75.0f, true, 4.0f));
                StartCoroutine(SpawnBoss(m_DonkeyBoss, 72.0f));

            }
            else
            {
                SpawnWaveType00();
            }
        }
    }

    /// <summary>
    /// Builds a 24-row by 12-column grid in row-major order, as GenerateTetrisGridArray reads it,
    /// then marks every cell as a block before clearing fifteen runs of three cells. 288 - 45 = 243
    /// blocks remain, all passed to the grid spawner with Time as the start of row 0.
    /// </summary>
    private void    TetrisArrayCustom(float Time)
    {
        bool[]  tetrisData = new bool[24 * 12];
        
        int     blockCount = 5;

        for (int i = 0; i < 24 * 12; i++)
        {
            tetrisData[i] = true;
            blockCount++;
        }
        // Runs twelve indices apart share the same columns in consecutive rows. For example, 15 to
        // 17, 27 to 29 and 39 to 41 clear columns 3 to 5 of rows 1, 2 and 3.
        tetrisData[15] = tetrisData[16] = tetrisData[17] = false;
        tetrisData[27] = tetrisData[28] = tetrisData[29] = false;
        tetrisData[39] = tetrisData[40] = tetrisData[41] = false;
        tetrisData[85] = tetrisData[86] = tetrisData[87] = false;
        tetrisData[97] = tetrisData[98] = tetrisData[99] = false;
        tetrisData[109] = tetrisData[110] = tetrisData[111] = false;

        tetrisData[90] = tetrisData[91] = tetrisData[92] = false;
        tetrisData[102] = tetrisData[103] = tetrisData[104] = false;
        tetrisData[114] = tetrisData[115] = tetrisData[116] = false;

        tetrisData[165] = tetrisData[166] = tetrisData[167] = false;
        tetrisData[177] = tetrisData[178] = tetrisData[179] = false;
        tetrisData[189] = tetrisData[190] = tetrisData[191] = false;

        tetrisData[216] = tetrisData[217] = tetrisData[218] = false;
        tetrisData[228] = tetrisData[229] = tetrisData[230] = false;
        tetrisData[240] = tetrisData[241] = tetrisData[242] = false;
        
        GenerateTetrisGridArray(tetrisData, Time);
    }
    /// <summary>
    /// Schedules a fixed group relative to TimeStart: four base enemies on m_PathMines2, four mines
    /// half a second behind them on the same lane, then ten enemies on each of m_Path0 and m_Path1
    /// one second after TimeStart.
    /// </summary>
    void    SpawnFourche(float TimeStart)
    {
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 1.0f, m_PathMines2, 4, 2.0f, TimeStart, true, 4.0f));
        StartCoroutine(SpawnChenille(m_Mines, 1.0f, m_PathMines2, 4, 2.0f, TimeStart + 0.5f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.3f, m_Path0, 10, 3.0f, TimeStart + 1.0f, true, 4.0f));
        StartCoroutine(SpawnChenille(m_BaseEnnemy, 0.3f, m_Path1, 10, 3.0f, TimeStart + 1.0f, true, 4.0f));
    }
    /// <summary>
    /// Walks the array row-major: n is the column from 0 to 11 and selects m_FullArray[n], while t
    /// is the row and adds half a second per row. Each true cell starts its own one-block
    /// coroutine, so with StartTime 55, row 0 blocks appear at 55.5 after one 0.5 interval and row
    /// 1 blocks at 56.0. The block prefab is exempt from scaling, so each true cell gives exactly
    /// one block in every cycle.
    /// </summary>
    void    GenerateTetrisGridArray(bool[] array, float StartTime)
    {
        int     n = 0;
        int     t = 0;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == true)
            {
                StartCoroutine(SpawnChenille(m_TetrisBlockUnbreakable, 0.5f, m_FullArray[n], 1, 2.0f, StartTime + (t / 2.0f), true, 4.0f));
            }
            n++;
            if (n >= 12)
            {
                n = 0;
                t++;
            }
        }
    }

    void    Update()
    {
    }

    /// <summary>
    /// pos is an offset added to this manager's position, not a world position.
    /// </summary>
    public  void    SpawnMob(Vector3 pos, GameObject ennemy)
    {
        GameObject spawned = Instantiate(ennemy);
        spawned.transform.position = transform.position + pos;
    }


    /// <summary>
    /// Spawns Count copies at once, stacked one unit apart upward from pos. For example, pos (2, 3)
    /// with Count 3 gives offsets (2, 3), (2, 4) and (2, 5), with z set to 0 by the Vector2 to
    /// Vector3 conversion.
    /// </summary>
    public  void    GenerateChenille(Vector2 pos, int Count, GameObject ennemy)
    {
        for (int i = 0; i < Count; i++)
        {
            Vector2 wpos;
            wpos.x = pos.x;
            wpos.y = i + pos.y;
            SpawnMob(wpos, ennemy);
        }
    }

    /// <summary>
    /// Counts DelayBeforeStart down by CustomDelta's delta time, one step per frame, then
    /// instantiates the boss. With a life bar, the prefab needs a Boss component whose m_BossEnnemy
    /// the bar tracks, and the new bar replaces m_CurentLifeBar.
    /// </summary>
    private IEnumerator     SpawnBoss(GameObject ennemy, float DelayBeforeStart, bool UseLifeBar = true)
    {
        while (DelayBeforeStart > 0.0f)
        {
            DelayBeforeStart -= CustomDelta.INSTANCE.GetDeltaTime();
            yield return new WaitForEndOfFrame();
        }
        GameObject spawned = Instantiate(ennemy);
        if (UseLifeBar)
        {
            m_CurentLifeBar = Instantiate(m_LifeBar);
            m_CurentLifeBar.GetComponent<LifeBarBoss>().SetEnnemy(spawned.GetComponent<Boss>().m_BossEnnemy);
        }
    }

    /// <summary>
    /// Spawns count copies that follow a scene patrol, each configured through TrueInit on a
    /// freshly added PatrolBetweenTwoPoints. The count grows by a quarter per completed cycle,
    /// truncated: 15 becomes 18 in the second cycle (15 + 3.75).
    /// </summary>
    private IEnumerator		SpawnChenille(GameObject ennemy, float TimeInterval, PatrolBetweenTwoPoints Patrol, int count, float Speed, float DelayBeforeStart = 0, bool DestroyOnLastWayPoint = true)
    {
        if (ennemy != m_TetrisLine && ennemy != m_TetrisBlockUnbreakable)
            count = (int)(count + (count * (m_EndGamesCount * 0.25f)));

        // m_TimeSpawned receives the nominal schedule time, Delay + (i + 1) * TimeInterval for the
        // i-th spawn counting from 0; delay 2 with interval 0.4 gives 2.4, 2.8 and so on. The real
        // spawn can come later, because each countdown ends on the first frame that takes it to
        // zero or below and the overshoot is dropped when _curInterval is reset.
        float   _TimeSpawned = DelayBeforeStart;
        while (DelayBeforeStart > 0.0f)
        {
            DelayBeforeStart -= CustomDelta.INSTANCE.GetDeltaTime();
            yield return new WaitForEndOfFrame();
        }
        // The first spawn also waits a full interval after the delay ends.
        float   _curInterval    = TimeInterval;
        for (int i = 0; i < count; i++)
        {
            _TimeSpawned += TimeInterval;
            while (_curInterval > 0.0f)
            {
                _curInterval -= CustomDelta.INSTANCE.GetDeltaTime();
                yield return new WaitForEndOfFrame();
            }
            _curInterval = TimeInterval;
            GameObject spawned = Instantiate(ennemy);
            // The prefab must carry an Ennemy component; otherwise GetComponent returns null and
            // this assignment throws.
            spawned.GetComponent<Ennemy>().m_TimeSpawned = _TimeSpawned;
            spawned.AddComponent<PatrolBetweenTwoPoints>();
            spawned.GetComponent<PatrolBetweenTwoPoints>().TrueInit(Patrol);
            spawned.GetComponent<PatrolBetweenTwoPoints>().m_DestroyItemOnReachLastWP = DestroyOnLastWayPoint;
            spawned.GetComponent<PatrolBetweenTwoPoints>().SetSpeed(Speed);
        }

    }

    /// <summary>
    /// Same timing as the patrol overload, but each copy follows the given waypoint array. The
    /// count grows by half per completed cycle, truncated: a count of 1 stays 1 in the second cycle
    /// (1.5) and becomes 2 in the third.
    /// </summary>
    private IEnumerator		SpawnChenille(GameObject ennemy, float TimeInterval, Transform[] Path, int count, float Speed, float DelayBeforeStart = 0, bool DestroyOnLastWayPoint = true, float MineTime = 4.0f)
    {
        if (ennemy != m_TetrisLine && ennemy != m_TetrisBlockUnbreakable)
            count = (int)(count + (count * (m_EndGamesCount * 0.5f)));

        float _TimeSpawned = DelayBeforeStart;
        while (DelayBeforeStart > 0.0f)
        {
            DelayBeforeStart -= CustomDelta.INSTANCE.GetDeltaTime();
            yield return new WaitForEndOfFrame();
        }
        float   _curInterval = TimeInterval;
        for (int i = 0; i < count; i++)
        {
            _TimeSpawned += TimeInterval;
            while (_curInterval > 0.0f)
            {
                _curInterval -= CustomDelta.INSTANCE.GetDeltaTime();
                yield return new WaitForEndOfFrame();
            }
            _curInterval = TimeInterval;
            GameObject spawned = Instantiate(ennemy);
            spawned.GetComponent<Ennemy>().m_TimeSpawned = _TimeSpawned;
            // The array is assigned by reference, so every copy shares the Path array itself,
            // including the reversed arrays built in Start.
            spawned.AddComponent<PatrolBetweenTwoPoints>().m_Waypoints = Path;
            spawned.GetComponent<PatrolBetweenTwoPoints>().m_DestroyItemOnReachLastWP = DestroyOnLastWayPoint;
            spawned.GetComponent<PatrolBetweenTwoPoints>().Init(true);
            spawned.GetComponent<PatrolBetweenTwoPoints>().SetSpeed(Speed);
            // Path must be non-empty; each copy starts on its first waypoint.
            spawned.transform.position = Path[0].position;
            // Only prefabs with an EnnemyMine take MineTime as their m_TimeBeforeExplosion; for
            // any other prefab the argument has no effect.
            EnnemyMine          mine = spawned.GetComponent<EnnemyMine>();
            if (mine != null)
                mine.m_TimeBeforeExplosion = MineTime;
        }

    }
}
