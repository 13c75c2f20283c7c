/*
 * Drives each boss of the Game scene frame by frame and checks its phases through public fields
 * and, via Play.Get, private ones. Every test first calls Quiet.Load, which stops the wave
 * schedule and makes the ship invulnerable, then starts one boss prefab through Quiet.Boss.
 * Quiet.Until waits for a condition with a frame limit, so a stuck phase fails instead of hanging.
 * Damage goes through Ennemy.SetHit, and a destroyed object reads as null, which is how the tests
 * see a barrel, part or boss go. EnnemyManager.m_BossFinishedCount shows whether the end of the
 * boss reached the manager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests
{
    /// <summary>
    /// Two damage per call. The Tetris tests rely on this killing a block in one call.
    /// </summary>
    static void Hit(GameObject block)
    {
        block.GetComponent<Ennemy>().SetHit(2);
    }

    static TetrisBlockState State(GameObject block)
    {
        return block.GetComponent<TetrisBlock>().GetState();
    }

    /// <summary>
    /// Reads m_MaxRotPerSec from the part's m_Missile. SnakeSplitsAndShortTrainsTurnFaster compares
    /// it with the length of the part's train.
    /// </summary>
    static float Turn(CSnakePart part)
    {
        return Play.Get<float>(part.m_Missile, "m_MaxRotPerSec");
    }

    // DonkeyKong comes down, patrols, throws barrels; a shot barrel spins back and stuns it; every third hit sends a laser to its slot; HP 0 spins it down with coins.
    [Fact]
    public void DonkeyKongFight()
    {
        EnnemyManager m = Quiet.Load();
        Quiet.Boss("m_DonkeyBoss");
        DonkeyKong dk = Play.Find<DonkeyKong>();
        Ennemy hp = dk.GetComponent<Ennemy>();
        // The boss spawns above y 9 and must stand at about y 5, checked to one decimal place, by
        // the time it patrols.
        Assert.True(dk.transform.position.y > 9);
        Assert.True(Quiet.Until(() => Play.Get<DonkeyState>(dk, "m_State") == DonkeyState.Patroling, 200));
        Assert.Equal(5, dk.transform.position.y, 1);
        // x is taken on arrival, so the later check shows the boss moved sideways before its first
        // barrel.
        float x = dk.transform.position.x;
        Assert.True(Quiet.Until(() => Play.Find<Bareel>() != null, 400));
        Assert.NotEqual(x, dk.transform.position.x);
        Bareel barrel = Play.Find<Bareel>();
        Play.Frames(1);
        // The frame before the hit lets the new barrel start; the frame after lets the hit switch
        // on its sprite spin.
        barrel.GetComponent<Ennemy>().SetHit(3);
        Play.Frames(1);
        Assert.True(Play.Get<Rotate>(barrel, "m_SpriteRotate").enabled);
        Transform dir = Play.Get<Transform>(barrel, "m_Dir");
        Play.Frames(1);
        // One frame later the direction has turned a little, between 0.1 and 1 degree.
        Assert.InRange(dir.eulerAngles.z, 0.1f, 1);
        // The returning barrel removes itself at the boss, leaving it at 8 HP, in the Damaged
        // state, with its stun head shown.
        Assert.True(Quiet.Until(() => barrel == null, 200));
        Assert.Equal(8, hp.m_CurrentHP);
        Assert.Equal(DonkeyState.Damaged, Play.Get<DonkeyState>(dk, "m_State"));
        Assert.True(Play.Get<GameObject>(dk, "m_HeadStun").activeSelf);

        // Hits every live barrel this frame before testing done. The boss therefore keeps taking
        // returned barrels while the test waits for a phase.
        System.Func<System.Func<bool>, bool> shooting = done =>
        {
            foreach (Bareel b in Play.All<Bareel>())
            {
                b.GetComponent<Ennemy>().SetHit(3);
            }
            return done();
        };
        // A LerpToPos appears once a laser is sent; by then the boss has gone from 8 to 6 HP.
        Assert.True(Quiet.Until(() => shooting(() => Play.Find<LerpToPos>() != null), 1500));
        Assert.Equal(6, hp.m_CurrentHP);
        // The first laser slot must show and move sideways within 30 frames.
        GameObject laser = dk.m_Lasers[0];
        Assert.True(Quiet.Until(() => laser.activeSelf, 300));
        x = laser.transform.position.x;
        Play.Frames(30);
        Assert.NotEqual(x, laser.transform.position.x);

        Assert.True(Quiet.Until(() => shooting(() => hp.m_CurrentHP == 0), 2500));
        // coins and spin keep the highest values seen while dk still exists, since its transform
        // cannot be read after it is destroyed. The death must show at least 30 coins and some
        // spin.
        int coins = 0;
        float spin = 0;
        Assert.True(Quiet.Until(() =>
        {
            coins = Mathf.Max(coins, Play.All<Coin>().Length);
            spin = dk == null ? spin : Mathf.Max(spin, dk.transform.eulerAngles.z);
            return dk == null;
        }, 600));
        Assert.True(coins >= 30 && spin > 0);
        Assert.Contains("boss finished", Play.Log);
        Assert.Equal(1, m.m_BossFinishedCount);
        Assert.Null(Play.Find<Boss>());
    }

    // The grid comes down; a shot-out row breaks and the rows above drop into it; all rows broken wins.
    [Fact]
    public void TetrisGridWon()
    {
        EnnemyManager m = Quiet.Load();
        Quiet.Boss("m_TetrisBoss", false);
        TetrisArray grid = Play.Find<TetrisArray>();
        // m_TetrisArray holds six blocks per row: row r is indices r*6 to r*6+5, and row 0 is shot
        // first.
        GameObject[] blocks = Play.Get<GameObject[]>(grid, "m_TetrisArray");
        float top = grid.transform.position.y;
        for (int row = 0; row < 3; row++)
        {
            GameObject first = blocks[row * 6];
            // Waits until the row's first block sits level with the grid's own position, that is,
            // until the row has come down there, before shooting it.
            Assert.True(Quiet.Until(() => Mathf.Abs(first.transform.position.y - grid.transform.position.y) < 0.01f, 150));
            for (int i = row * 6; i < row * 6 + 6; i++)
            {
                Hit(blocks[i]);
            }
            // Each break must be counted within 10 frames of the row's sixth kill; the null check
            // keeps the lambda from reading a removed grid.
            Assert.True(Quiet.Until(() => grid == null || grid.m_LineBreakedCount == row + 1, 10));
        }
        // Three dropped rows leave the grid more than one unit below its start.
        Assert.True(grid.transform.position.y < top - 1);
        Assert.Equal(1, m.m_BossFinishedCount);
        // The win drops two weapon bonuses, and grid and blocks are gone within 130 frames.
        Assert.Equal(2, Play.All<WeaponCollectable>().Length);
        Assert.True(Quiet.Until(() => grid == null, 130));
        Assert.Null(Play.Find<TetrisBlock>());
    }

    // Tetris rules: live or still-falling blocks keep a row; a block waits while the one under it falls (CanFall); reaching the floor ends the boss without bonus.
    [Fact]
    public void TetrisRowsBreakOnlyWhenDeadAndDown()
    {
        EnnemyManager m = Quiet.Load();
        Quiet.Boss("m_TetrisBoss", false);
        TetrisArray grid = Play.Find<TetrisArray>();
        GameObject[] blocks = Play.Get<GameObject[]>(grid, "m_TetrisArray");
        // Five of the six blocks of row 0 are killed; the live sixth keeps the row for 10 frames.
        for (int i = 0; i < 5; i++)
        {
            Hit(blocks[i]);
        }
        Play.Frames(10);
        Assert.Equal(0, grid.m_LineBreakedCount);
        Hit(blocks[5]);
        Play.Frames(2);
        Assert.Equal(1, grid.m_LineBreakedCount);
        Assert.True(Quiet.Until(() => State(blocks[0]) == TetrisBlockState.Destroyed, 120));
        // blocks[12] is six indices, one row, above blocks[6]. With both killed, the lower one
        // falls at once and the upper one waits.
        Hit(blocks[6]);
        Hit(blocks[12]);
        Play.Frames(1);
        Assert.Equal(TetrisBlockState.Falling, State(blocks[6]));
        Assert.Equal(TetrisBlockState.WaitForFalling, State(blocks[12]));
        // CanFall(12) is false while block 6 under it falls; block 13, above the still-live block
        // 7, may fall.
        Assert.False(grid.CanFall(12));
        Assert.True(grid.CanFall(13));
        for (int i = 7; i < 12; i++)
        {
            Hit(blocks[i]);
        }
        // Two frames after row 1's last kill the count is still 1, because block 6 is still moving
        // down; it reaches 2 within 60 frames.
        Play.Frames(2);
        Assert.Equal(1, grid.m_LineBreakedCount);
        Assert.True(Quiet.Until(() => grid.m_LineBreakedCount == 2, 60));
        // Block 12 then lands as Down, and row 2, not all dead, makes no further break in five
        // frames.
        Assert.True(Quiet.Until(() => State(blocks[12]) == TetrisBlockState.Down, 60));
        Play.Frames(5);
        Assert.Equal(2, grid.m_LineBreakedCount);

        // With no more shots the grid keeps descending. The boss ends once the grid reaches y -6
        // or lower, block 13 plays its boss-end vanish, and no weapon drops.
        Assert.True(Quiet.Until(() => m.m_BossFinishedCount == 1, 2000));
        Assert.True(grid.transform.position.y <= -6);
        Assert.Equal(TetrisBlockState.DisapearingBOSSEND, State(blocks[13]));
        Assert.Empty(Play.All<WeaponCollectable>());
    }

    // PacMan runs from blinking start points, unhurt; after its runs the fruit shows; eating it starts the spinning laser, then tired, then it leaves; HP 0 ends it.
    [Fact]
    public void PacManFight()
    {
        EnnemyManager m = Quiet.Load();
        Quiet.Boss("m_PacManBoss");
        PacMan pac = Play.Find<PacMan>();
        Ennemy hp = pac.GetComponent<Ennemy>();
        // The start point PacMan picks blinks first, and PacMan stays still until its run begins.
        Assert.True(Quiet.Until(() => pac.m_SelectedTransform.GetComponent<BlinkMessage>().m_BlinkEnabled, 60));
        Assert.Equal(0, pac.m_CurrentVelocity);
        Assert.True(Quiet.Until(() => pac.m_CurrentVelocity > 0, 90));
        // SetHit(10) takes exactly 10 HP here, leaving 60.
        hp.SetHit(10);
        Assert.Equal(60, hp.m_CurrentHP);
        Assert.True(Quiet.Until(() => pac.Fruit.activeSelf, 900));
        Assert.Equal(3, pac.m_CurrentRunCount);
        // Once eaten, the fruit hides, the laser shows, and the body turns over 30 frames; a
        // further hit takes 60 to 50.
        Assert.True(Quiet.Until(() => pac.Laser.activeSelf, 300));
        Assert.False(pac.Fruit.activeSelf);
        float z = pac.transform.eulerAngles.z;
        Play.Frames(30);
        Assert.NotEqual(z, pac.transform.eulerAngles.z);
        hp.SetHit(10);
        Assert.Equal(50, hp.m_CurrentHP);
        Assert.True(Quiet.Until(() => !pac.Laser.activeSelf, 300));
        Assert.Contains("TiredPhase", Play.Log);
        Assert.True(Quiet.Until(() => pac.m_CurrentVelocity > 0, 300));
        // x is taken when PacMan moves again. By the time it turns invulnerable it follows a point
        // from HorizontalTransform and has moved over one unit right.
        float x = pac.transform.position.x;
        Assert.True(Quiet.Until(() => !hp.m_Vulnerable, 200));
        Assert.Contains(pac.HorizontalTransform, t => t == pac.m_SelectedTransform);
        Assert.True(pac.transform.position.x > x + 1);
        Assert.True(Quiet.Until(() => pac.Laser.activeSelf, 1200));
        // A 100-point hit, more than the 50 HP left, finishes the boss within one frame; the
        // object is deactivated within 70 frames.
        hp.SetHit(100);
        Play.Frames(1);
        Assert.Contains("boss finished", Play.Log);
        Assert.Equal(1, m.m_BossFinishedCount);
        Assert.True(Quiet.Until(() => !pac.gameObject.activeSelf, 70));
    }

    // Forty parts follow the head toward the ship; all parts dead finishes the snake.
    [Fact]
    public void SnakeFight()
    {
        EnnemyManager m = Quiet.Load();
        Quiet.Boss("m_SnakeBoss");
        CSnake snake = Play.Find<CSnake>();
        // ToArray keeps the forty parts by their original index, even as killed parts read as
        // null.
        CSnakePart[] parts = snake.m_SnakeParts.ToArray();
        Assert.Equal(40, parts.Count(p => p != null));
        Vector2 ship = Play.Find<Player>().transform.position;
        Play.Frames(200);
        Assert.True(Vector2.Distance(parts[0].transform.position, ship) < 2);
        Assert.True(Vector2.Distance(parts[10].transform.position, new Vector2(0, 8.5f)) > 2);
        // Every neighbour pair stays under 1.5 apart, so the train stays joined behind the head.
        for (int i = 1; i < 40; i++)
        {
            Assert.True(Vector2.Distance(parts[i].transform.position, parts[i - 1].transform.position) < 1.5f);
        }
        foreach (CSnakePart part in parts)
        {
            // Five damage kills each part. Two frames later the snake and all its parts are gone,
            // and the end is counted once.
            part.m_EnnemyComp.SetHit(5);
        }
        Play.Frames(2);
        Assert.True(snake == null);
        Assert.Empty(Play.All<CSnakePart>());
        Assert.Equal(1, m.m_BossFinishedCount);
    }

    // Snake rules: a killed middle part or first head makes the next one a head aiming at the ship; heads turn faster on shorter trains; a last part makes no head.
    [Fact]
    public void SnakeSplitsAndShortTrainsTurnFaster()
    {
        Quiet.Load();
        Quiet.Boss("m_SnakeBoss");
        CSnake snake = Play.Find<CSnake>();
        CSnakePart[] parts = snake.m_SnakeParts.ToArray();
        // The expected rates fit 400 plus 7.5 for each part fewer than 40. The full train gives
        // 400; after part 10 dies, train 0 to 9 (10 parts) gives 625 and train 11 to 39 (29 parts)
        // gives 482.5.
        Assert.Equal(400, Turn(parts[0]));
        parts[10].m_EnnemyComp.SetHit(5);
        Play.Frames(1);
        Assert.True(parts[11].m_IsHead && !parts[12].m_IsHead);
        Assert.Equal(Play.Find<Player>().transform, Play.Get<Transform>(parts[11].m_Missile, "m_Target"));
        Assert.Equal(625, Turn(parts[0]));
        Assert.Equal(482.5f, Turn(parts[11]));
        // Part 39 is last, so it makes no head but shortens train 21. Part 20's death makes 21 a
        // head: train 11 to 19 (9 parts) gives 632.5, and train 21 to 38 (18 parts) gives 565.
        parts[39].m_EnnemyComp.SetHit(5);
        parts[20].m_EnnemyComp.SetHit(5);
        Play.Frames(1);
        Assert.Equal(new[] { 0, 11, 21 }, Enumerable.Range(0, 40).Where(i => snake.m_SnakeParts[i] != null && snake.m_SnakeParts[i].m_IsHead));
        Assert.Equal(632.5f, Turn(parts[11]));
        Assert.Equal(565, Turn(parts[21]));
        // Snake HP follows the live parts: 40 minus the three killed.
        Assert.Equal(37, snake.GetComponent<Ennemy>().m_CurrentHP);
        // Killing the first head passes the head role, and the ship as target, to part 1.
        parts[0].m_EnnemyComp.SetHit(5);
        Play.Frames(1);
        Assert.True(parts[1].m_IsHead);
        Assert.Equal(Play.Find<Player>().transform, Play.Get<Transform>(parts[1].m_Missile, "m_Target"));
    }

    // The boss life bar grows in, follows the boss's HP, and shrinks out when the boss ends.
    [Fact]
    public void LifeBarFollowsBoss()
    {
        Quiet.Load();
        Quiet.Boss("m_SnakeBoss");
        LifeBarBoss bar = Play.Find<LifeBarBoss>();
        // Just after spawn the bar is partway through growing.
        Assert.InRange(bar.m_Size, 1, bar.m_SizeFull - 1);
        Assert.True(Quiet.Until(() => bar.m_Size >= bar.m_SizeFull, 70));
        CSnakePart[] parts = Play.Find<CSnake>().m_SnakeParts.ToArray();
        // Kills parts 0, 4 and so on to 36, ten of forty, so the fill scale drops to 30 of 40, or
        // 0.75.
        for (int i = 0; i < 10; i++)
        {
            parts[i * 4].m_EnnemyComp.SetHit(5);
        }
        Play.Frames(2);
        Assert.Equal(0.75f, bar.m_fillCnt.transform.localScale.x, 3);
        foreach (CSnakePart part in parts.Where(p => p != null))
        {
            part.m_EnnemyComp.SetHit(5);
        }
        // Ten frames after the last part dies the bar is shrinking, and it is removed within 60
        // more.
        Play.Frames(10);
        Assert.InRange(bar.m_Size, 1, bar.m_SizeFull - 1);
        Assert.True(Quiet.Until(() => bar == null, 60));
    }

    // Each boss end drops two bonuses (a life in the first cycle below three lives) and schedules the next wave; the fourth starts a harder cycle.
    [Fact]
    public void BossEndsDropBonusesAndScheduleWaves()
    {
        EnnemyManager m = Quiet.Load();
        PlayerDeathManager lives = Play.Find<Player>().DeathManager;
        // Two lives in the first cycle: this end drops a life at (2, 9) beside the weapon at (-2,
        // 9), and its wave brings a mine within 70 frames.
        lives.m_LifeLeft = 2;
        m.NotifyBossFinished();
        Assert.Equal(new Vector3(2, 9), Play.Find<LifeCollectable>().transform.position);
        Assert.Equal(new Vector3(-2, 9), Play.Find<WeaponCollectable>().transform.position);
        Assert.True(Quiet.Until(() => Play.Find<EnnemyMine>() != null, 70));

        // Stops the wave scheduled by the first end, so only the next end's wave is watched.
        m.StopAllCoroutines();
        // With the count at 2 and three lives, the third end drops no life but two weapons, three
        // in all. Its wave, a snake, comes between frame 591 and 610.
        m.m_BossFinishedCount = 2;
        lives.m_LifeLeft = 3;
        m.NotifyBossFinished();
        Assert.Single(Play.All<LifeCollectable>());
        Assert.Equal(3, Play.All<WeaponCollectable>().Length);
        Play.Frames(590);
        Assert.Null(Play.Find<CSnake>());
        Assert.True(Quiet.Until(() => Play.Find<CSnake>() != null, 20));

        // The fourth end resets the count and starts the next cycle at multiplier 0.5. Though
        // lives are below three, no life drops, and the next wave's mines have 4 max HP.
        lives.m_LifeLeft = 2;
        int life = Play.All<LifeCollectable>().Length;
        m.NotifyBossFinished();
        Assert.Equal(0, m.m_BossFinishedCount);
        Assert.Equal(0.5f, m.GetEnnemyLifeMultiplicator());
        Assert.Equal(life, Play.All<LifeCollectable>().Length);
        Assert.True(Quiet.Until(() => Play.All<EnnemyMine>().Any(e => e.GetComponent<Ennemy>().m_MaxHP == 4), 70));
    }
}
