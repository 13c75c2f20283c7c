using System.Linq;
using UnityEngine;
using Xunit;
using Obj = UnityEngine.Object;
using P = WeaponListing.WeaponsPrimaryEnum;
using S = WeaponListing.WeaponSecondaryEnum;
using D = WeaponListing.DroneEnum;

public class WeaponTests
{
    static MonoBulletPool Pool(int type)
    {
        return Play.Get<MonoBulletPool[]>(BulletsPool.INSTANCE, "m_BulletPools")[type];
    }

    static Bullet[] Flying(int type)
    {
        return Play.All<Bullet>().Where(b => b.m_Type == type).ToArray();
    }

    // Fire2 fires the primary, the secondary and the drone; a hit takes HP and flashes the enemy;
    // release stops; bullets leaving the screen go back to their pool.
    [Fact]
    public void Fire2ShootsEverything()
    {
        Player p = PlayerTests.Quiet();
        p.WaponManager.addSecondary(S.SECONDARY_BASE01);
        p.WaponManager.addDrone(D.BASE_DRONE);
        Ennemy foe = PlayerTests.Foe("m_Tourbilol", 0, 2);
        SpriteRenderer look = foe.GetComponent<SpriteRenderer>();
        Sprite normal = look.sprite;
        Play.Script("hold Fire2", "wait 20");
        Assert.Contains(Flying(0), b => Mathf.Abs(b.transform.position.x) < 0.01f);
        Assert.Contains(Flying(0), b => Mathf.Abs(b.transform.position.x + 1.2f) < 0.05f);
        Assert.NotEmpty(Flying(2));
        Play.Script("wait 30", "release Fire2", "wait 1");
        Assert.InRange(foe.m_CurrentHP, 1, foe.m_MaxHP - 4);
        Assert.Same(Play.Get<Sprite>(foe, "m_HitSprite"), look.sprite);
        int shots = Pool(0).m_TotalAppear, missiles = Pool(2).m_TotalAppear;
        Play.Frames(200);
        Assert.Same(normal, look.sprite);
        Assert.Equal(shots, Pool(0).m_TotalAppear);
        Assert.Equal(missiles, Pool(2).m_TotalAppear);
        Assert.Empty(Flying(0));
        Assert.Equal(0, Pool(0).m_BulletsDisplayed);
        Assert.Equal(shots, Pool(0).m_TotalDisappear);
    }

    // Rules: the primary fires at once, then at its rate, and again at once after a
    // stop; each shot starts ahead by its lateness, so a stream is evenly spaced at speed / rate.
    [Fact]
    public void FireRateAndLatenessError()
    {
        Player p = PlayerTests.Quiet();
        p.WaponManager.addPrimary(P.PRIMARY_BASE);
        Play.Script("hold Fire2", "wait 1");
        Assert.Equal(2, Pool(0).m_TotalAppear);
        Play.Script("wait 39");
        float[] ys = Flying(0).Where(b => b.transform.position.x < 0).Select(b => b.transform.position.y).OrderBy(y => y).ToArray();
        Assert.Equal(5, ys.Length);
        for (int i = 1; i < ys.Length; i++)
        {
            Assert.Equal(14f / 7, ys[i] - ys[i - 1], 3);
        }
        Play.Script("wait 20", "release Fire2", "wait 1");
        Assert.Equal(14, Pool(0).m_TotalAppear);
        Play.Script("hold Fire2", "wait 1");
        Assert.Equal(16, Pool(0).m_TotalAppear);
    }

    // Rule: a blocker row stops player bullets at its height, so nothing above is hit, the row included
    // (a bullet just below its reach passes under its hit box too); once it is gone, shots pass.
    [Fact]
    public void BlockerRowStopsPlayerBullets()
    {
        PlayerTests.Quiet();
        Ennemy row = PlayerTests.Foe("m_TetrisLine", 0, 0);
        Ennemy above = PlayerTests.Foe("m_Tourbilol", 0, 3);
        Transform gun = Build.Obj("Gun", null, 0, -0.505f).transform;
        Play.Frames(1);
        BulletsPool.INSTANCE.SpawnBullet(gun, true, 0, 0);
        Play.Frames(2);
        Assert.Equal(row.m_MaxHP, row.m_CurrentHP);
        Play.Script("hold Fire2", "wait 60");
        Assert.Equal(above.m_MaxHP, above.m_CurrentHP);
        Assert.Equal(row.m_MaxHP, row.m_CurrentHP);
        Assert.All(Flying(0), b => Assert.True(b.transform.position.y < -0.4f));
        Obj.Destroy(row.gameObject);
        Play.Frames(60);
        Assert.True(above.m_CurrentHP < above.m_MaxHP);
    }

    // A laser beam stops at the first enemy and damages it by ticks (the laser drone, beside the
    // ship's gun line).
    [Fact]
    public void LaserStopsAtFirstEnemyAndTicks()
    {
        Player p = PlayerTests.Quiet();
        p.WaponManager.addDrone(D.LASER_DRONE);
        Ennemy near = PlayerTests.Foe("m_Tourbilol", -1.2f, 1);
        Ennemy far = PlayerTests.Foe("m_Tourbilol", -1.2f, 4);
        Play.Script("wait 20", "hold Fire2", "wait 1");
        float full = near.m_MaxHP;
        Assert.Equal(full - 1, near.m_CurrentHP);
        Play.Frames(10);
        Assert.Equal(full - 1, near.m_CurrentHP);
        Play.Frames(45);
        Assert.Equal(full - 4, near.m_CurrentHP);
        Assert.Equal(far.m_MaxHP, far.m_CurrentHP);
        GameObject box = Play.Find<Drone>().GetComponent<Laser>().BoxCollision.gameObject;
        Assert.True(box.activeSelf);
        Assert.InRange(box.transform.localScale.y, 5.5f, 6f);
        Play.Script("release Fire2", "wait 30");
        Assert.False(box.activeSelf);
        Assert.Equal(full - 4, near.m_CurrentHP);
    }

    // Rule: enemies inside a beam's box take Damage / (rank + 1), at least 1, nearest first.
    [Fact]
    public void LaserBoxDamageFallsWithRank()
    {
        PlayerTests.Quiet();
        Laser laser = Obj.Instantiate(WeaponListing.INSTANCE.Laser03).GetComponent<Laser>();
        Build.Set(laser, "UseMaxLenght", true);
        Build.Set(laser, "m_AutoFire", true);
        laser.transform.position = new Vector3(4, -6, 0);
        Ennemy[] foes = Enumerable.Range(0, 5).Select(i => PlayerTests.Foe("m_BaseEnnemy", 4, -i)).ToArray();
        Play.Frames(1);
        for (int i = 0; i < 60 && foes[4].m_CurrentHP == foes[4].m_MaxHP; i++)
        {
            Play.Frames(1);
        }
        Assert.Equal(new float[] { 2, 2, 2, 1, 0 }, foes.Select(f => f.m_CurrentHP));
    }

    // A player missile turns toward the closest enemy and retargets when it dies; an enemy
    // missile aims at the player.
    [Fact]
    public void MissilesHomeOnClosestAndRetarget()
    {
        Player p = PlayerTests.Quiet();
        Ennemy far = PlayerTests.Foe("m_BaseEnnemy", 4, 4);
        Ennemy near = PlayerTests.Foe("m_BaseEnnemy", -1, 0);
        Ennemy next = PlayerTests.Foe("m_BaseEnnemy", 1.5f, 0.5f);
        PlayerTests.Foe("m_BaseEnnemy", 2, 1);
        Transform launcher = Build.Obj("Launcher", null, 0, -2).transform;
        launcher.rotation = Quaternion.Euler(0, 0, 90);
        BulletsPool.INSTANCE.SpawnBullet(launcher, true, 0, 2, null, true);
        BulletsPool.INSTANCE.SpawnBullet(launcher, false, 0, 3, null, true);
        Play.Frames(3);
        BulletMissile missile = Flying(2)[0].GetComponent<BulletMissile>();
        Assert.Same(near.transform, Play.Get<Transform>(missile, "m_Target"));
        Assert.Same(p.transform, Play.Get<Transform>(Flying(3)[0].GetComponent<BulletMissile>(), "m_Target"));
        Assert.InRange(missile.transform.eulerAngles.z, 91, 116);
        near.SetHit(near.m_MaxHP);
        Play.Frames(2);
        Assert.Same(next.transform, Play.Get<Transform>(missile, "m_Target"));
    }

    // K drops a weapon pickup that falls; flying into it upgrades the ship; a life pickup gives a
    // lost life back.
    [Fact]
    public void PickupsUpgradeAndHeal()
    {
        Player p = PlayerTests.Quiet();
        Play.Script("tap K", "wait 30");
        WeaponCollectable pickup = Play.Find<WeaponCollectable>();
        Assert.InRange(pickup.transform.position.y, 6.5f, 6.6f);
        Play.Script("axis Vertical 1", "wait 100", "axis Vertical 0", "wait 10");
        Assert.True(pickup == null);
        Assert.Equal(1, p.WaponManager.GetUpgradeCount());
        GameObject prefab = Play.Find<SpawnCollectible>().m_WeaponCollectible;
        WeaponCollectable[] given = { Obj.Instantiate(prefab).GetComponent<WeaponCollectable>(), Obj.Instantiate(prefab).GetComponent<WeaponCollectable>() };
        Play.Frames(1);
        given[0].m_Primary = given[1].m_Primary = WeaponListing.WeaponsPrimaryEnum.NONE;
        (given[0].m_Secondary, given[0].m_DroneValue) = (S.SECONDARY_BASE01, D.NONE);
        (given[1].m_Secondary, given[1].m_DroneValue) = (S.NONE, D.BASE_DRONE);
        given[0].transform.position = given[1].transform.position = p.transform.position;
        Play.Frames(2);
        Assert.NotNull(p.WaponManager.Secondary[0]);
        Assert.Equal(3, p.WaponManager.GetUpgradeCount());

        p.SetHit();
        Play.Frames(130);
        GameObject life = Obj.Instantiate(Play.Get<GameObject>(EnnemyManager.INSTANCE, "m_LifeCollectible"));
        life.transform.position = p.transform.position;
        Play.Frames(2);
        Assert.True(life == null);
        Assert.Equal(3, p.DeathManager.m_LifeLeft);
        Assert.True(p.DeathManager.m_ImagesLives[2].activeSelf);
    }

    static string Names(System.Collections.Generic.IEnumerable<Component> slots)
    {
        return string.Join(" ", slots.Select(g => g == null ? "-" : g.name.Replace("(Clone)", "")));
    }

    static WeaponCollectable Draw()
    {
        Play.Script("tap K", "wait 1");
        return Play.All<WeaponCollectable>().Last();
    }

    // Rules: base 01→02→03, laser 01→02→03, secondary slots filled then upgraded, drones added, nothing
    // past the top; a pickup draws only what can still be taken, all NONE when nothing can.
    [Fact]
    public void UpgradeStepsAndPickupDraw()
    {
        Player p = PlayerTests.Quiet();
        PlayerWeaponManager w = p.WaponManager;
        string[] steps =
        {
            "BaseWeapon02 Laser01 Sec_base01 -",
            "BaseWeapon03 Laser02 Sec_base01 Sec_base01",
            "BaseWeapon03 Laser03 Sec_base02 Sec_base01",
            "BaseWeapon03 Laser03 Sec_base02 Sec_base02",
            "BaseWeapon03 Laser03 Sec_base02 Sec_base02",
        };
        foreach (string step in steps)
        {
            w.addPrimary(P.PRIMARY_BASE);
            w.addPrimary(P.LASER_01);
            w.addSecondary(S.SECONDARY_BASE01);
            Assert.Equal(step, Names(w.Primary.Concat(w.Secondary)));
        }
        WeaponCollectable drone = Draw();
        Assert.Equal((P.NONE, S.NONE), (drone.m_Primary, drone.m_Secondary));
        Assert.NotEqual(D.NONE, drone.m_DroneValue);
        Obj.Destroy(drone.gameObject);
        w.addDrone(D.LASER_DRONE);
        w.addDrone(D.BASE_DRONE);
        w.addDrone(D.BASE_DRONE);
        Assert.Equal("DroneLaser BaseDrone", Names(Play.Get<Drone[]>(w, "Drones")));
        Assert.Equal(11, w.GetUpgradeCount());
        WeaponCollectable none = Draw();
        Assert.Equal((P.NONE, S.NONE, D.NONE), (none.m_Primary, none.m_Secondary, none.m_DroneValue));
        none.transform.position = p.transform.position;
        Play.Frames(2);
        Assert.True(none == null);
        Assert.Equal(11, w.GetUpgradeCount());
    }
}
