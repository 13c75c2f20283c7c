/*
 * Shared helpers and enemy tests for the Game scene. Quiet loads the scene with EnnemyManager's
 * coroutines stopped and the ship invulnerable. It then starts single spawn coroutines of the
 * manager by reflection, so a test decides exactly which enemies appear; BossTests uses it too.
 * Quiet.Until runs frames until a condition holds or a frame limit is reached. The tests read
 * enemies' public and private fields to check arrival times, paths, stops, shooting, deaths, and
 * the per-cycle growth that NotifyBossFinished drives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The Game scene with its wave schedule stopped and the ship kept alive; spawns as EnnemyManager does.</summary>
static class Quiet
{
    public static EnnemyManager Load()
    {
        // One frame after loading lets the scene start before the manager's coroutines are stopped
        // and the ship made invulnerable.
        Play.Load("Game");
        Play.Frames(1);
        EnnemyManager.INSTANCE.StopAllCoroutines();
        Play.Find<Player>().DeathManager.m_DebugInvul = true;
        return EnnemyManager.INSTANCE;
    }

    /// <summary>Starts one of EnnemyManager's spawn coroutines (SpawnChenille, SpawnBoss), the overload picked by argument count.</summary>
    public static void Start(string method, params object[] args)
    {
        // Only non-public instance methods are searched, and First takes the first one with the
        // right argument count. MethodInfo.Invoke converts no int to float, so the callers pass 0f
        // or 2f where a float is expected.
        MethodInfo m = typeof(EnnemyManager).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
            .First(x => x.Name == method && x.GetParameters().Length == args.Length);
        // The coroutine runs on the manager, so a later StopAllCoroutines on the manager stops it
        // too.
        EnnemyManager.INSTANCE.StartCoroutine((IEnumerator)m.Invoke(EnnemyManager.INSTANCE, args));
    }

    public static GameObject Prefab(string field)
    {
        return Play.Get<GameObject>(EnnemyManager.INSTANCE, field);
    }

    public static void Boss(string field, bool lifeBar = true)
    {
        Start("SpawnBoss", Prefab(field), 0f, lifeBar);
        // Two frames let the spawned boss appear before tests look for it.
        Play.Frames(2);
    }

    /// <summary>Runs frames until done holds, at most frames of them.</summary>
    public static bool Until(System.Func<bool> done, int frames)
    {
        // done is tested before each frame and once after the loop. The result is true at once,
        // with no frame run, if done already holds, and false only if it still fails after frames
        // frames.
        for (int i = 0; i < frames && !done(); i++)
        {
            Play.Frames(1);
        }
        return done();
    }

    public static int Count(string name)
    {
        // Counts by clone name, since Instantiate names each copy after its prefab plus "(Clone)".
        return Play.All<Ennemy>().Count(e => e.name == name + "(Clone)");
    }
}

public class EnemyTests
{
    static float Dist(Component c, float x, float y)
    {
        return Vector2.Distance(c.transform.position, new Vector2(x, y));
    }

    // From the Game start enemies come on schedule along their paths, stop and shoot by their tables, and leave.
    [Fact]
    public void WavesComeOnScheduleStopShootAndLeave()
    {
        Play.Load("Game");
        Play.Frames(1);
        Play.Find<Player>().DeathManager.m_DebugInvul = true;
        // At frame 139 no enemy is out yet; by frame 151 the first pair is near (-6.5, 7) and
        // (6.5, 7).
        Play.Frames(138);
        Assert.Empty(Play.All<Ennemy>());
        Play.Frames(12);
        Ennemy[] pair = Play.All<Ennemy>().OrderBy(e => e.transform.position.x).ToArray();
        Assert.Equal(2, pair.Length);
        Assert.True(Dist(pair[0], -6.5f, 7) < 0.5f && Dist(pair[1], 6.5f, 7) < 0.5f);
        Ennemy left = pair[0];
        Vector3 last = Vector3.zero;
        // last keeps the left enemy's final position, since after destruction it reads as null;
        // the path ends near (-5, -9.5).
        Assert.True(Quiet.Until(() => { if (left != null) last = left.transform.position; return left == null; }, 500));
        Assert.True(Vector2.Distance(last, new Vector2(-5, -9.5f)) < 0.2f);

        Assert.True(Quiet.Until(() => Quiet.Count("Tourbilol") == 1, 400));
        // The Tourbilol comes no earlier than frame 660, which is 11 × 60.
        Assert.True(Host.Frame >= 11 * 60);
        PatrolBetweenTwoPoints tour = Play.Find<Rotate>().GetComponent<PatrolBetweenTwoPoints>();
        Assert.True(Quiet.Until(() => tour.m_Stopped, 120));
        // It halts at (0, 4.5) and is still there 60 frames later, having fired plain bullets but
        // no missiles. Missiles come within 600 frames, by which time m_CurIndex reads 1.
        Assert.True(Dist(tour, 0, 4.5f) < 0.01f);
        Play.Frames(60);
        Assert.True(tour.m_Stopped && Dist(tour, 0, 4.5f) < 0.01f);
        Assert.NotEmpty(Play.All<Bullet>());
        Assert.Empty(Play.All<BulletMissile>());
        Assert.True(Quiet.Until(() => Play.All<BulletMissile>().Length > 0, 600));
        Assert.Equal(1, tour.m_CurIndex);
        // It then leaves, last seen near (0, 10).
        Assert.True(Quiet.Until(() => { if (tour != null) last = tour.transform.position; return tour == null; }, 1900));
        Assert.True(Vector2.Distance(last, new Vector2(0, 10)) < 0.2f);
    }

    // HP 0 gives an explosion, coins, a small shake and removal; a mine blinks before its timed blast, a shot one fires its death weapon.
    [Fact]
    public void EnemyDeathAndMines()
    {
        EnnemyManager m = Quiet.Load();
        // One base enemy on lane m_PathMines2; 30 frames bring it on screen.
        Quiet.Start("SpawnChenille", Quiet.Prefab("m_BaseEnnemy"), 0.1f, Play.Get<Transform[]>(m, "m_PathMines2"), 1, 2f, 0f, true, 4f);
        Play.Frames(30);
        Ennemy foe = Play.Find<EnnemyBase>().GetComponent<Ennemy>();
        Transform cam = Play.Find<CameraShake>().transform;
        Vector3 at = foe.transform.position;
        // Three damage kills it within a frame, leaving an Erase explosion where it stood and two
        // coins.
        foe.SetHit(3);
        Play.Frames(1);
        Assert.True(foe == null);
        Assert.True(Vector2.Distance(Play.Find<Erase>().transform.position, at) < 0.1f);
        Assert.Equal(2, Play.All<Coin>().Length);
        // The camera shake starts a frame later and has settled at zero within 40 frames, by which
        // time the explosion is gone too.
        Play.Frames(1);
        Assert.NotEqual(Vector3.zero, cam.localPosition);
        Play.Frames(40);
        Assert.Equal(Vector3.zero, cam.localPosition);
        Assert.Null(Play.Find<Erase>());

        // lane takes 0, then 4, putting one mine on m_PathMines0 and one on m_PathMines4.
        for (int lane = 0; lane < 5; lane += 4)
        {
            Quiet.Start("SpawnChenille", Quiet.Prefab("m_Mines"), 0.1f, Play.Get<Transform[]>(m, "m_PathMines" + lane), 1, 2f, 0f, true, 2.5f);
        }
        Play.Frames(20);
        // Sorted by x: the left mine is left to its timer, and the right one is shot.
        EnnemyMine[] mines = Play.All<EnnemyMine>().OrderBy(x => x.transform.position.x).ToArray();
        EnnemyMine timed = mines[0], shot = mines[1];
        SpriteRenderer look = timed.GetComponent<SpriteRenderer>();
        at = shot.transform.position;
        shot.GetComponent<Ennemy>().SetHit(3);
        Play.Frames(1);
        Assert.True(shot == null);
        // The shot mine fires four bullets from where it died; the timed one blinks, then blasts
        // eight.
        Assert.Equal(4, Play.All<Bullet>().Count(b => Vector2.Distance(b.transform.position, at) < 0.5f));
        Assert.NotEqual(timed.m_SpriteBlink, look.sprite);
        Assert.True(Quiet.Until(() => look.sprite == timed.m_SpriteBlink, 30));
        // at follows the timed mine until it is destroyed, so the bullets can be counted around
        // the blast point.
        Assert.True(Quiet.Until(() => { if (timed != null) at = timed.transform.position; return timed == null; }, 130));
        Assert.Equal(8, Play.All<Bullet>().Count(b => Vector2.Distance(b.transform.position, at) < 0.5f));
        Assert.NotNull(Play.Find<Erase>());
    }

    static PatrolBetweenTwoPoints Spawn(PatrolBetweenTwoPoints path, bool destroyAtLastPoint)
    {
        // Returns the single enemy not present before the call; eight frames are enough for it to
        // appear.
        Ennemy[] before = Play.All<Ennemy>();
        Quiet.Start("SpawnChenille", Quiet.Prefab("m_Tourbilol"), 0.1f, path, 1, 4f, 0f, destroyAtLastPoint);
        Play.Frames(8);
        return Play.All<Ennemy>().Except(before).Single().GetComponent<PatrolBetweenTwoPoints>();
    }

    // Patrol rules: a stop lasts its table time; loops count down, then the exit; -1 loops forever; destroy-on-last-point ends the first pass.
    [Fact]
    public void PatrolStopsLoopsAndExits()
    {
        EnnemyManager m = Quiet.Load();
        PatrolBetweenTwoPoints[] t = Play.Get<PatrolBetweenTwoPoints[]>(m, "m_PatrolPoints");
        // Two on patrol t[4], the second ending at its last point, and one on t[3].
        PatrolBetweenTwoPoints[] p = { Spawn(t[4], false), Spawn(t[4], true), Spawn(t[3], false) };
        List<string>[] seen = { new List<string>(), new List<string>(), new List<string>() };
        Vector3[] last = new Vector3[3];
        int stopped = 0;
        for (int f = 0; f < 1200; f++)
        {
            for (int i = 0; i < 3; i++)
            {
                if (p[i] == null)
                {
                    continue;
                }
                string target = p[i].m_CurrentTarget.name;
                // Only changes of target are appended, so seen reads as the route of target names.
                if (seen[i].Count == 0 || seen[i].Last() != target)
                {
                    seen[i].Add(target);
                }
                last[i] = p[i].transform.position;
            }
            // Counts frames in which p[0] is stopped while Patrol4_1 is its current target. 148 to
            // 152 frames allows two frames either way around 150.
            if (p[0] != null && p[0].m_Stopped && seen[0].Count == 2)
            {
                stopped++;
            }
            Play.Frames(1);
        }
        Assert.InRange(stopped, 148, 152);
        // Two passes over both points, then the exit, ending near (0, 10). The
        // destroy-on-last-point copy goes at Patrol4_1, near (3, 4).
        Assert.Equal("Patrol4_0 Patrol4_1 Patrol4_0 Patrol4_1 Patrol4_Exit", string.Join(" ", seen[0]));
        Assert.True(p[0] == null && Vector2.Distance(last[0], new Vector2(0, 10)) < 0.1f);
        Assert.Equal("Patrol4_0 Patrol4_1", string.Join(" ", seen[1]));
        Assert.True(p[1] == null && Vector2.Distance(last[1], new Vector2(3, 4)) < 0.1f);
        // Patrol3 has loop count -1, so it keeps cycling for all 1200 frames and never targets its
        // exit.
        Assert.StartsWith("Patrol3_0 Patrol3_1 Patrol3_2 Patrol3_0", string.Join(" ", seen[2]));
        Assert.DoesNotContain("Patrol3_Exit", seen[2]);
        Assert.True(p[2] != null && p[2].m_LoopCount == -1);
    }

    // Cycle growth: each fourth boss end adds m_HealthMultPerEndGame to enemy HP and raises counts (50% on paths, 25% on patrols, Tetris lines fixed); a finished game ignores late boss ends.
    [Fact]
    public void CountsAndHpGrowEachCycle()
    {
        EnnemyManager m = Quiet.Load();
        float[] mult = new float[8];
        for (int i = 0; i < 8; i++)
        {
            // Eight boss ends without bonuses. Stopping the coroutines after each keeps their
            // waves from spawning.
            m.NotifyBossFinished(false);
            m.StopAllCoroutines();
            mult[i] = m.GetEnnemyLifeMultiplicator();
        }
        // Every fourth end adds 0.5 to the multiplier, and after eight the count is back at 0.
        Assert.Equal(new float[] { 0, 0, 0, 0.5f, 0.5f, 0.5f, 0.5f, 1 }, mult);
        Assert.Equal(0, m.m_BossFinishedCount);
        Transform[] lane = Play.Get<Transform[]>(m, "m_PathMines2");
        // Each spawn asks for four. After two cycles, the path gives 4 × (1 + 2 × 0.5) = 8 and the
        // patrol 4 × (1 + 2 × 0.25) = 6, while the Tetris line stays at 4.
        Quiet.Start("SpawnChenille", Quiet.Prefab("m_BaseEnnemy"), 0.05f, lane, 4, 2f, 0f, true, 4f);
        Quiet.Start("SpawnChenille", Quiet.Prefab("m_TetrisLine"), 0.05f, lane, 4, 2f, 0f, true, 4f);
        Quiet.Start("SpawnChenille", Quiet.Prefab("m_Tourbilol"), 0.05f, Play.Get<PatrolBetweenTwoPoints[]>(m, "m_PatrolPoints")[4], 4, 2f, 0f, true);
        Play.Frames(30);
        Assert.Equal(8, Quiet.Count("BaseEnnemy"));
        Assert.Equal(4, Quiet.Count("TetrisLine"));
        Assert.Equal(6, Quiet.Count("Tourbilol"));
        Assert.All(Play.All<Ennemy>(), e => Assert.Equal(e.name == "BaseEnnemy(Clone)" ? 6 : e.name == "Tourbilol(Clone)" ? 50 : 60, e.m_CurrentHP));

        int bonus = Play.All<WeaponCollectable>().Length;
        // After game over, a boss end changes neither the count nor the bonuses.
        m.OnGameOver();
        m.NotifyBossFinished();
        Assert.Equal(0, m.m_BossFinishedCount);
        Assert.Equal(bonus, Play.All<WeaponCollectable>().Length);
    }
}
