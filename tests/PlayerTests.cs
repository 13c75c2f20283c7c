using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Xunit;
using Obj = UnityEngine.Object;

public class PlayerTests
{
    /// <summary>The Game scene with its waves off, one frame run: the ship alone at its spawn.</summary>
    internal static Player Quiet()
    {
        Play.Load("Game");
        Play.Find<EnnemyManager>().m_DontSpawnEnything = true;
        Play.Frames(1);
        return Play.Find<Player>();
    }

    /// <summary>An enemy from EnnemyManager's prefab field, placed as SpawnMob does.</summary>
    internal static Ennemy Foe(string prefab, float x, float y)
    {
        GameObject go = Obj.Instantiate(Play.Get<GameObject>(EnnemyManager.INSTANCE, prefab));
        go.transform.position = new Vector3(x, y, 0);
        return go.GetComponent<Ennemy>();
    }

    static bool[] Flames(Player p)
    {
        return p.m_Reactors.Select(r => r.GetComponent<SpriteRenderer>().enabled).ToArray();
    }

    // The axes move the ship with damping, the sprite leans with them, one reactor flame shows;
    // the right and top borders stop it and take its speed into them.
    [Fact]
    public void AxesMoveTheShip()
    {
        Player p = Quiet();
        Rigidbody2D body = p.GetComponent<Rigidbody2D>();
        Sprite[] dir = Play.Get<Sprite[]>(p, "m_DirMoveSprites");
        Play.Script("axis Horizontal 1", "axis Vertical 1", "wait 2");
        Assert.InRange(body.velocity.x, 0.5f, 2f);
        Play.Frames(60);
        Assert.Equal(7 * Mathf.Sqrt(0.5f), body.velocity.x, 2);
        Assert.True(p.transform.position.x > 3 && p.transform.position.y > -2);
        Assert.Same(dir[2], p.m_SpriteShip.sprite);
        Assert.Equal(new[] { false, false, true }, Flames(p));
        Play.Script("axis Horizontal -1", "axis Vertical -1", "wait 2");
        Assert.Same(dir[0], p.m_SpriteShip.sprite);
        Assert.Equal(new[] { true, false, false }, Flames(p));
        Play.Script("axis Horizontal 0", "axis Vertical 0", "wait 60");
        Assert.Same(dir[1], p.m_SpriteShip.sprite);
        Assert.Equal(new[] { false, true, false }, Flames(p));
        Assert.True(body.velocity.magnitude < 0.01f);
        Play.Script("axis Horizontal 1", "wait 120", "axis Horizontal 0", "axis Vertical 1", "wait 180");
        Assert.Equal(5.5f, p.transform.position.x, 2);
        Assert.Equal(7.5f, p.transform.position.y, 2);
        Assert.Equal(0, body.velocity.y);
    }

    // Holding Fire1 slows time and shows a marker the axes move; release jumps there, hidden one frame.
    [Fact]
    public void TeleportJumpsToTheMarker()
    {
        Player p = Quiet();
        Transform marker = p.Teleport.Destination;
        Play.Script("hold Fire1", "axis Horizontal 1", "wait 20", "axis Horizontal 0", "wait 10");
        Assert.Equal(0.3f, CustomDelta.INSTANCE.GetTimeScale());
        Assert.True(marker.GetComponent<Renderer>().enabled);
        Assert.True(marker.position.x > 1);
        Assert.Equal(0, p.transform.position.x, 2);
        Assert.Equal(new[] { false, false, false }, Flames(p));
        Assert.Empty(Play.All<DisableObject>());
        Play.Script("release Fire1", "wait 1");
        Assert.Equal(marker.position, p.transform.position);
        Assert.False(p.m_SpriteShip.enabled);
        Assert.Single(Play.All<DisableObject>());
        Play.Frames(1);
        Assert.True(p.m_SpriteShip.enabled);
        Assert.Equal(1f, CustomDelta.INSTANCE.GetTimeScale());
        Assert.False(marker.GetComponent<Renderer>().enabled);
    }

    // Every teleport hides the ship for one frame, not only the first.
    [Fact]
    public void EveryTeleportHidesOneFrame()
    {
        Player p = Quiet();
        for (int i = 0; i < 2; i++)
        {
            Play.Script("tap Fire1", "wait 1");
            Assert.False(p.m_SpriteShip.enabled);
            Play.Frames(1);
            Assert.True(p.m_SpriteShip.enabled);
            Play.Frames(30);
        }
    }

    // Rules: energy drains while Fire1 is held and reloads after; a marker below the bottom border is
    // lifted just above it, where the ship stays; with no energy left there is no slow motion and no jump.
    [Fact]
    public void TeleportEnergyAndBottomBorder()
    {
        Player p = Quiet();
        Play.Script("hold Fire1", "axis Vertical -1", "wait 30");
        Assert.InRange(p.Teleport.CurrentNRG, 0.45f, 0.55f);
        Assert.True(p.Teleport.Destination.position.y < -8);
        Play.Script("release Fire1", "axis Vertical 0", "wait 1");
        Assert.Equal(-7.5f, p.transform.position.y, 3);
        Play.Frames(60);
        Assert.Equal(-7.5f, p.transform.position.y, 3);
        Assert.InRange(p.Teleport.CurrentNRG, 0.85f, 0.95f);
        Play.Script("hold Fire1", "wait 70", "axis Horizontal 1", "wait 20", "axis Horizontal 0");
        Assert.Equal(0, p.Teleport.CurrentNRG);
        Assert.Equal(1f, CustomDelta.INSTANCE.GetTimeScale());
        Assert.False(p.Teleport.Destination.GetComponent<Renderer>().enabled);
        Vector3 before = p.transform.position;
        Play.Script("release Fire1", "wait 2");
        Assert.Equal(before, p.transform.position);
        Assert.True(p.Teleport.Destination.position.x > 1);
    }

    // An enemy bullet, a contact and a laser hit each cost a life and its image; respawn after
    // its time, blinking and invulnerable; the last life ends the game.
    [Fact]
    public void PlayerDeathAndRespawn()
    {
        Player p = Quiet();
        PlayerDeathManager d = p.DeathManager;
        Transform gun = Build.Obj("Gun", null, 0, -3.5f).transform;
        gun.rotation = Quaternion.Euler(0, 0, 180);
        BulletsPool.INSTANCE.SpawnBullet(gun, false, 0, 1);
        Play.Frames(20);
        Assert.Equal(2, d.m_LifeLeft);
        Assert.False(d.m_ImagesLives[2].activeSelf);
        Assert.Equal(-20, p.transform.position.y);
        Assert.False(p.m_SpriteShip.enabled);
        Play.Frames(120);
        Assert.Equal(new Vector3(0, -5, 0), p.transform.position);
        Assert.False(p.m_HitBox.gameObject.activeSelf);
        HashSet<bool> shown = new HashSet<bool>();
        for (int i = 0; i < 60; i++)
        {
            Play.Frames(1);
            shown.Add(p.m_SpriteShip.enabled);
        }
        Assert.Equal(2, shown.Count);
        Play.Frames(70);
        Assert.True(p.m_HitBox.gameObject.activeSelf && p.m_SpriteShip.enabled);

        Ennemy rammer = Foe("m_BaseEnnemy", 0, -5);
        Play.Frames(2);
        Assert.Equal(1, d.m_LifeLeft);
        Obj.Destroy(rammer.gameObject);
        Play.Frames(250);
        Laser beam = Obj.Instantiate(WeaponListing.INSTANCE.Laser03).GetComponent<Laser>();
        Build.Set(beam, "UseMaxLenght", true);
        Build.Set(beam, "m_AutoFire", true);
        beam.transform.position = new Vector3(0, -2, 0);
        beam.transform.rotation = Quaternion.Euler(0, 0, 180);
        Play.Frames(10);
        Assert.Equal(0, d.m_LifeLeft);
        Assert.False(d.m_ImagesLives[0].activeSelf);
        Play.Frames(1);
        Assert.False(p.gameObject.activeSelf);
        Assert.True(Play.Get<GameStateManager.GameState>(GameStateManager.getIstance(), "m_CurrentGameState") == GameStateManager.GameState.GAME_OVER);
    }

    // Rule: hits are ignored while waiting to respawn, while invulnerable and on the teleport frame.
    [Fact]
    public void HitsIgnoredWhileRespawningInvulnerableOrTeleporting()
    {
        Player p = Quiet();
        Play.Script("tap Fire1", "wait 1");
        Assert.True(p.Teleport.m_TeleportedLastFrame);
        p.SetHit();
        Assert.Equal(3, p.DeathManager.m_LifeLeft);
        Play.Frames(2);
        p.SetHit();
        p.SetHit();
        Assert.Equal(2, p.DeathManager.m_LifeLeft);
        Play.Frames(125);
        Assert.False(p.m_HitBox.gameObject.activeSelf);
        p.SetHit();
        Assert.Equal(2, p.DeathManager.m_LifeLeft);
        Play.Frames(125);
        p.SetHit();
        Assert.Equal(1, p.DeathManager.m_LifeLeft);
    }

    // Coins near the ship fly to it (real score), then to the reserve (shown score, animated);
    // a far coin falls.
    [Fact]
    public void CoinsFlyToShipThenReserve()
    {
        Player p = Quiet();
        for (int i = 0; i < 3; i++)
        {
            CoinsPool.INSTANCE.SpawnCoin(new Vector3(i - 1, -3.5f, 0), new Vector3(0, 0.5f, 0));
        }
        CoinsPool.INSTANCE.SpawnCoin(new Vector3(4, 4, 0), Vector3.zero);
        Coin far = Play.Get<Coin[]>(CoinsPool.INSTANCE, "m_Coins")[3];
        Text text = Play.Get<Text>(p.ScoreManager, "m_ScoreText");
        int frames = 0;
        while (p.ScoreManager.GetRealScore() < 300 && frames++ < 60)
        {
            Play.Frames(1);
        }
        Assert.Equal(300, p.ScoreManager.GetRealScore());
        Assert.Equal(0, p.ScoreManager.GetScore());
        HashSet<string> shown = new HashSet<string>();
        for (int i = 0; i < 240; i++)
        {
            Play.Frames(1);
            shown.Add(text.text);
        }
        Assert.Equal(300, p.ScoreManager.GetScore());
        Assert.Equal("300", text.text);
        Assert.Contains(shown, s => int.Parse(s) % 100 != 0);
        Assert.True(far.transform.position.y < 0);
        Assert.Equal(1, CoinsPool.INSTANCE.m_CoinsDisplayed);
        Assert.Single(Play.All<Coin>());
    }

    // A coin chased past the kiter time unlocks it; a first cycle of four bosses with no coin
    // or no upgrade unlocks those, and not otherwise.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Achievements(bool collect)
    {
        Player p = Quiet();
        AchievementManager a = AchievementManager.INSTANCE;
        a.m_CoinKitterTimeNeeded = 0.05f;
        if (collect)
        {
            CoinsPool.INSTANCE.SpawnCoin(new Vector3(0, -3.5f, 0), Vector3.zero);
            p.WaponManager.addPrimary(WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE);
            Play.Frames(30);
        }
        for (int i = 0; i < 4; i++)
        {
            EnnemyManager.INSTANCE.NotifyBossFinished();
        }
        Assert.Equal(collect, a.m_CoinKitterAchievementUnlocked);
        Assert.Equal(!collect, a.m_NoCoinsOnFirstCycleAchievementUnlocked);
        Assert.Equal(!collect, a.m_NoWeaponOnFirstCycleAchievementUnlocked);
    }

    // The kiter time is one chase; a coin the pool hands out again starts from zero.
    [Fact]
    public void CoinKiterCountsOneChase()
    {
        Quiet();
        AchievementManager.INSTANCE.m_CoinKitterTimeNeeded = 0.5f;
        for (int i = 0; i <= 250; i++)
        {
            bool near = i % 250 == 0;
            CoinsPool.INSTANCE.SpawnCoin(near ? new Vector3(0, -3, 0) : new Vector3(5, -9, 0), Vector3.zero);
            Play.Frames(near ? 60 : 0);
        }
        Assert.False(AchievementManager.INSTANCE.m_CoinKitterAchievementUnlocked);
    }

    // Slow motion slows Move, Rotate, TilingBG, AnimTimeScale (an explosion lasts 1/0.3 as long),
    // CameraShake, AutoCam and LerpToPos alike; SetTimeScaleBLOCK holds against the teleport's resets;
    // CorrectError turns back.
    [Fact]
    public void GameClockSlowsEverything()
    {
        Player p = Quiet();
        int explosion = Lasts(p.DeathManager.m_DeathSprite);
        Transform spinner = Foe("m_Tourbilol", 3, 3).transform;
        Transform pickup = Obj.Instantiate(Play.Find<SpawnCollectible>().m_WeaponCollectible).transform;
        pickup.position = new Vector3(-3, 3, 0);
        Material bg = Play.Find<TilingBG>().GetComponent<Renderer>().material;
        Transform cam = Play.Find<AutoCam>().transform;
        Transform lerp = Build.Obj("Lerp", null, -4, 0).transform;
        lerp.gameObject.AddComponent<LerpToPos>().Init(Build.Obj("Goal", null, 4, 0).transform);
        Animation anim = Obj.Instantiate(p.DeathManager.m_DeathSprite).GetComponent<Animation>();
        Play.Frames(2);
        float[] normal = OneFrame(spinner, pickup, bg, cam, p.transform, lerp);
        Assert.Equal(1f, anim["0"].speed);
        CustomDelta.INSTANCE.SetTimeScaleBLOCK(0.3f, true);
        float[] slow = OneFrame(spinner, pickup, bg, cam, p.transform, lerp);
        for (int i = 0; i < normal.Length; i++)
        {
            Assert.Equal(0.3f, slow[i] / normal[i], 3);
        }
        Assert.Equal(0.3f, anim["0"].speed, 4);

        Transform main = CameraShake.INSTANCE.transform;
        Vector3 rest = main.localPosition;
        CameraShake.INSTANCE.SmallShake();
        Play.Frames(15);
        Assert.NotEqual(rest, main.localPosition);
        Assert.True((main.localPosition - rest).magnitude <= 0.3f * 0.1f + 1e-4f);
        Play.Frames(20);
        Assert.Equal(rest, main.localPosition);
        Assert.Equal(0.3f, CustomDelta.INSTANCE.GetTimeScale());

        float angle = spinner.eulerAngles.z;
        spinner.GetComponent<Rotate>().CorrectError(0.5f);
        Assert.Equal(-45, (spinner.eulerAngles.z - angle + 540) % 360 - 180, 2);
        Assert.InRange(Lasts(p.DeathManager.m_DeathSprite) / (float)explosion, 3.2f, 3.45f);
    }

    /// <summary>The frames that a copy of prefab lives.</summary>
    static int Lasts(GameObject prefab)
    {
        GameObject go = Obj.Instantiate(prefab);
        int frames = 0;
        for (; go != null; frames++)
        {
            Play.Frames(1);
        }
        return frames;
    }

    /// <summary>One frame's step of each clocked thing: angle, fall, scroll, then the lerps' share of their gap.</summary>
    static float[] OneFrame(Transform spinner, Transform pickup, Material bg, Transform cam, Transform camTarget, Transform lerp)
    {
        float angle = spinner.eulerAngles.z, y = pickup.position.y, offset = bg.GetTextureOffset("_MainTex").y;
        float camGap = (camTarget.position - cam.position).y, lerpGap = 4 - lerp.position.x;
        Vector3 camFrom = cam.position, lerpFrom = lerp.position;
        Play.Frames(1);
        return new[] { spinner.eulerAngles.z - angle, pickup.position.y - y, bg.GetTextureOffset("_MainTex").y - offset,
            (cam.position - camFrom).y / camGap, (lerp.position - lerpFrom).x / lerpGap };
    }

    // LookAt and LookAtTransform aim, ChangeSprite flips under a right-facing parent,
    // PlayerMovement eases a body by input, MovePos keeps the body on its transform, DrawGuizmoCube draws the borders.
    [Fact]
    public void SmallHelpers()
    {
        Quiet();
        Transform target = Build.Obj("Target", null, 3, 3).transform;
        Transform look = Build.Add<LookAt>(Build.Obj("Look"), "m_LookAt", target, "m_EffectEnabled", true).transform;
        Transform lookT = Build.Add<LookAtTransform>(Build.Obj("LookT"), "m_Target", target, "immediate", true).transform;
        Transform parent = Build.Obj("Parent").transform;
        parent.up = Vector3.right;
        Transform turned = Build.Obj("Turned").transform;
        turned.localRotation = Quaternion.Euler(0, 0, 30);
        Transform flip = Build.Add<ChangeSprite>(Build.SpriteObj("Flip", parent), "m_TransformToRotate", new object[] { turned }).transform;
        Transform keep = Build.Add<ChangeSprite>(Build.SpriteObj("Keep", Build.Obj("Upright").transform)).transform;
        Transform mover = Build.Add<PlayerMovement>(Build.Obj("Mover", null, -4, 0), "Damping", 0.5f, "Velocity", 3f).transform;
        GameObject follower = Build.Obj("Follower");
        follower.AddComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        follower.AddComponent<MovePos>();
        Play.Script("axis Horizontal 1", "wait 30", "axis Horizontal 0");
        Assert.Equal(45, look.eulerAngles.z, 2);
        Assert.Equal(315, lookT.eulerAngles.z, 2);
        Assert.Equal(-1, flip.localScale.x);
        Assert.Equal(330, turned.localEulerAngles.z, 2);
        Assert.Equal(1, keep.localScale.x);
        Assert.InRange(mover.position.x, -2.8f, -2.5f);
        Assert.Equal(Vector3.zero, follower.transform.position);
        follower.transform.position = new Vector3(2, 1, 0);
        Play.Frames(3);
        Assert.Equal(new Vector3(2, 1, 0), follower.transform.position);
        Assert.Equal(4, Gizmos.Cubes.Count);
        Assert.Contains(Gizmos.Cubes, c => c.center == new Vector3(0, 8, 0) && c.size == new Vector3(12, 0.2f, 1) && c.color == Color.white);
    }
}
