/*
 * Builds the four boss prefabs, the boss life bar and the two DonkeyKong laser waypoints, and
 * hands them to the enemy manager. Build takes an EnnemyManager that already exists and fills its
 * boss slots. The shared helpers Foe, Gun and Beam give each boss part its Ennemy, hit box,
 * collider, enemy weapons or damaging lasers. Foe reads Scenes.s_Explosion, so that explosion
 * prefab must be built before Build runs. BuildWayPoints is a separate call that makes its own
 * root object.
 */
using UnityEngine;
using B = Build;

/// <summary>
/// The Game scene's boss prefabs (DonkeyKong, Tetris, PacMan, Snake), the boss life bar and the
/// waypoints of the DonkeyKong lasers.
/// </summary>
public static class Bosses
{
    public static void BuildWayPoints()
    {
        // The container holds two waypoints on a level line, one at x -5 and one at x 5, both at y
        // 6.5.
        GameObject cnt = B.Obj("LaserWayPointsCnt");
        B.Add<LaserWayPointsCnt>(cnt, "m_WayPoints", new object[] { B.Obj("LaserWP0", cnt.transform, -5, 6.5f).transform, B.Obj("LaserWP1", cnt.transform, 5, 6.5f).transform });
    }

    public static void Build(EnnemyManager manager)
    {
        // Each prefab is built once here, and the manager slot keeps the only reference to it.
        B.Set(manager, "m_DonkeyBoss", DonkeyPrefab());
        B.Set(manager, "m_TetrisBoss", TetrisPrefab());
        B.Set(manager, "m_PacManBoss", PacManPrefab());
        B.Set(manager, "m_SnakeBoss", SnakePrefab());
        manager.m_LifeBar = LifeBarPrefab();
    }

    /// <summary>
    /// An Ennemy showing sprite's renderer; with a radius, a hit box for bullets and a box collider
    /// for contacts and lasers.
    /// </summary>
    static Ennemy Foe(GameObject go, int hp, int coins, GameObject sprite, float radius)
    {
        // A radius of 0 or less leaves the enemy with an empty hit-box array and no collider, so
        // bullets cannot reach it through Foe.
        object[] boxes = new object[0];
        if (radius > 0)
        {
            // The hit box stores the squared radius: 0.45 gives 0.2025. The square box collider's
            // side is twice the radius, here 0.9.
            boxes = new object[] { B.Add<Hitbox>(go, "m_SqrSize", radius * radius) };
            go.AddComponent<BoxCollider2D>().size = new Vector2(radius * 2, radius * 2);
        }
        // The renderer comes from the sprite object, which may be a child of go (PacMan) or go
        // itself (barrel, block, snake part).
        SpriteRenderer r = sprite.GetComponent<SpriteRenderer>();
        // Current HP starts equal to max HP. The hit sprite is found by the sprite object's name
        // plus "Hit", so "BarrelSprite" needs a "BarrelSpriteHit" sprite.
        return B.Add<Ennemy>(go, "m_MaxHP", hp, "m_CurrentHP", hp, "m_CoinsAmount", coins, "m_ExplosionSprite", Scenes.s_Explosion, "m_Renderer", r,
            "m_NormalSprite", r.sprite, "m_HitSprite", B.Sprite(sprite.name + "Hit"), "m_HitBoxes", boxes);
    }

    /// <summary>An enemy Weapon firing enemy bullets from shoot points at the given angles (0 is up).</summary>
    static Weapon Gun(Transform parent, string name, float x, float y, float rate, bool auto, params float[] angles)
    {
        GameObject go = B.Obj(name, parent, x, y);
        // Each angle gets one child shoot point named name + "Point" + i. The three angles -40, 0,
        // 40 give a three-way fan.
        object[] points = new object[angles.Length];
        for (int i = 0; i < angles.Length; i++)
        {
            Transform p = B.Obj(name + "Point" + i, go.transform).transform;
            p.localRotation = Quaternion.Euler(0, 0, angles[i]);
            points[i] = p;
        }
        // Type 1 selects the enemy-bullet pool (pool index 1 in Scenes.Pools), and m_Friendly
        // false keeps those bullets off other enemies.
        return B.Add<Weapon>(go, "m_FireRate", rate, "m_AutoFire", auto, "m_Type", 1, "m_Friendly", false, "m_ShootPoints", points, "m_Orient", true);
    }

    /// <summary>An auto-firing laser of a fixed length, pointing at angle (0 is up), that hurts the player.</summary>
    static GameObject Beam(Transform parent, string name, float x, float y, float angle, float length)
    {
        GameObject go = B.SpriteObj(name, parent, x, y);
        go.transform.localRotation = Quaternion.Euler(0, 0, angle);
        // The collider lives on a child so it can carry its own LaserMonoBehaviour, which points
        // back to the Laser on go.
        GameObject box = B.Obj(name + "Box", go.transform);
        // UseMaxLenght set to true makes the beam keep the given length. DamageStep and Damage are
        // the same for every boss beam.
        Laser laser = B.Add<Laser>(go, "m_AutoFire", true, "DamageStep", 4f, "Damage", 1, "MaxLenght", length, "Width", 0.3f,
            "UseMaxLenght", true, "BoxCollision", box.AddComponent<BoxCollider2D>());
        B.Add<LaserMonoBehaviour>(box, "m_LaserAssociated", laser);
        return go;
    }

    static GameObject DonkeyPrefab()
    {
        GameObject barrel = Host.Prefab("Barrel");
        // Layer 9 is the enemy layer that player lasers test (see LaserPrefab's mask).
        barrel.layer = 9;
        GameObject barrelSprite = B.SpriteObj("BarrelSprite", barrel.transform);
        Rotate spin = B.Add<Rotate>(barrelSprite, "m_Speed", new Vector3(0, 0, -540));
        // The barrel's spin starts switched off. The Bareel script receives it as m_SpriteRotate.
        spin.enabled = false;
        // Gives the barrel 3 HP and 2 coins, a hit box of radius 0.45 and a 0.9 by 0.9 collider.
        Foe(barrel, 3, 2, barrelSprite, 0.45f);
        // Bullets hit the barrel by its hit box; without a live collider the boss's own lasers pass it.
        barrel.GetComponent<BoxCollider2D>().enabled = false;
        B.Add<Bareel>(barrel, "m_Weapon", Gun(barrel.transform, "BarrelGun", 0, 0, 1, false, -40, 0, 40), "m_SpriteRotate", spin,
            "m_Speed", 2.5f, "m_Dir", B.Obj("BarrelDir", barrel.transform));

        GameObject notActivated = Host.Prefab("LaserNotActivated");
        notActivated.AddComponent<SpriteRenderer>().sprite = B.Sprite("LaserNotActivated");
        notActivated.AddComponent<LerpToPos>();

        GameObject root = Host.Prefab("DonkeyBoss");
        Transform t = root.transform;
        // The ape starts at (-4, 10) and its first patrol waypoint is (-4, 5), so it enters
        // straight down.
        GameObject ape = B.SpriteObj("DonkeyKong", t, -4, 10);
        Animator anim = ape.AddComponent<Animator>();
        anim.AddClip("space_monkey_", 1);
        // The event fires at 0.6, the clip's full length, so EndCurState runs as the attack clip
        // ends.
        anim.AddClip("space_monkey_ATK", 0.6f, new AnimationEvent { time = 0.6f, functionName = "EndCurState" });
        // Radius 0 gives the ape no hit box and no collider, and m_Vulnerable false also keeps it
        // from taking damage as an Ennemy.
        Ennemy ennemy = Foe(ape, 9, 30, ape, 0);
        ennemy.m_Vulnerable = false;
        B.Add<PatrolBetweenTwoPoints>(ape, "m_Waypoints", new object[] { B.Obj("DonkeyWP0", t, -4, 5), B.Obj("DonkeyWP1", t, 4, 5) },
            "m_Speed", 2f, "m_GoToFirstPointSpeed", 0.5f);
        // The stun and death sprites are children of the ape so they move with it. Both stay
        // hidden until the DonkeyKong script shows them.
        GameObject stun = B.SpriteObj("HeadStun", ape.transform, 0, 0.8f);
        GameObject dead = B.SpriteObj("DonkeyDead", ape.transform);
        stun.SetActive(false);
        dead.SetActive(false);
        object[] lasers = new object[2];
        for (int i = 0; i < lasers.Length; i++)
        {
            // The two lasers start at x -3 and x 3 (i * 6 - 3), with angle 180 pointing them down
            // and a length of 16.
            GameObject laser = Beam(t, "DonkeyLaser" + i, i * 6 - 3, 6.5f, 180, 16);
            // m_AutoInit false means this patrol is not started on its own; it has no waypoints of
            // its own here.
            B.Add<PatrolBetweenTwoPoints>(laser, "m_AutoInit", false, "m_Speed", 1.5f, "m_GoToFirstPointSpeed", 2f);
            laser.AddComponent<LaserDonkey>();
            // The lasers stay inactive in the prefab until the DonkeyKong script uses them.
            laser.SetActive(false);
            lasers[i] = laser;
        }
        // The 9 HP here matches the Ennemy HP given in Foe above, so change both together.
        B.Add<DonkeyKong>(ape, "m_TimeBetweenShots", 2.5f, "m_bareel", barrel, "m_MaxHP", 9, "m_CurHp", 9, "m_HeadStun", stun, "m_StunTime", 1f,
            "m_BareelStartPos", B.Obj("BarrelStart", t, 0, 4).transform, "m_LaserExplosionSprite", Scenes.s_Explosion,
            "m_NotActivatedLaser", notActivated, "m_Lasers", lasers, "m_SpriteDead", dead, "m_Floor", B.SpriteObj("DonkeyFloor", t, 0, 8),
            "m_SpawnedPos", B.Obj("DonkeySpawned", t, -4, 5).transform);
        // The life bar reads the boss's HP through m_BossEnnemy, which is the ape's Ennemy.
        B.Add<Boss>(root, "m_BossEnnemy", ennemy);
        return root;
    }

    static GameObject TetrisPrefab()
    {
        GameObject block = Host.Prefab("TetrisBlock");
        block.layer = 9;
        block.AddComponent<SpriteRenderer>().sprite = B.Sprite("TetrisBlock");
        // Each block has 2 HP and drops 1 coin. TetrisArray uses this block as the base that it
        // copies.
        Foe(block, 2, 1, block, 0.45f);
        B.Add<TetrisBlock>(block, "m_FallSpeed", 4f, "m_Colors", new object[] { Color.red, Color.green, Color.blue, Color.yellow });

        GameObject root = Host.Prefab("TetrisBoss");
        // The three rows sit at local y 0, 1 and 2 under the array, which itself stands at (-2.5,
        // 9).
        GameObject array = B.Obj("TetrisArray", root.transform, -2.5f, 9);
        object[] rows = new object[3];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = B.Obj("TetrisRow" + i, array.transform, 0, i).transform;
        }
        // No Boss component is added for Tetris, so the screen dump shows the array without an HP
        // value.
        B.Add<TetrisArray>(array, "m_TetrisBlockBase", block, "m_DownPosY", rows, "m_Speed", 0.5f, "m_MinY", -4f);
        return root;
    }

    static GameObject PacManPrefab()
    {
        GameObject root = Host.Prefab("PacManBoss");
        Transform t = root.transform;
        object[] starts = new object[4];
        for (int i = 0; i < starts.Length; i++)
        {
            // Even starts sit on the left (x -6, turned -90) and odd ones on the right (x 6,
            // turned 90), at y 4, 1.5, -1 and -3.5.
            GameObject start = B.SpriteObj("PacManStart" + i, t, i % 2 == 0 ? -6 : 6, 4 - i * 2.5f);
            start.transform.localRotation = Quaternion.Euler(0, 0, i % 2 == 0 ? -90 : 90);
            // The sprite is cleared so each start stays invisible until BlinkMessage blinks the
            // warning sprite. m_RemoveSpriteAtEnd clears it again after the blink.
            start.GetComponent<SpriteRenderer>().sprite = null;
            B.Add<BlinkMessage>(start, "m_BlinkDelay", 0.1f, "m_BlinkSprite", B.Sprite("PacManWarning"), "m_BlinkDuration", 1f, "m_RemoveSpriteAtEnd", true);
            starts[i] = start.transform;
        }
        // The two centre points are at y 1, the same height as the fruit, and face inward like the
        // starts on their side.
        Transform left = B.Obj("CenterLeft", t, -6, 1).transform;
        Transform right = B.Obj("CenterRight", t, 6, 1).transform;
        left.localRotation = Quaternion.Euler(0, 0, -90);
        right.localRotation = Quaternion.Euler(0, 0, 90);
        GameObject fruit = B.SpriteObj("Fruit", t, 0, 1, 16);
        fruit.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);

        GameObject pac = B.Obj("PacMan", t, 0, 12, 9);
        GameObject eat = B.SpriteObj("PacManEat", pac.transform);
        GameObject sprite = B.SpriteObj("PacManSprite", pac.transform);
        Animator anim = pac.AddComponent<Animator>();
        anim.AddClip("pacman_eat", 0.5f);
        // The die clip calls "disable" at 1, its full length.
        anim.AddClip("pacman_die", 1, new AnimationEvent { time = 1, functionName = "disable" });
        // The renderer and hit sprite come from the child "PacManSprite", while the hit box of
        // radius 0.5 and the collider sit on pac.
        Ennemy ennemy = Foe(pac, 60, 40, sprite, 0.5f);
        // The beam is only 4 long and points up from y 0.8. The run gun fires down (180), and the
        // centre gun fires on the four diagonals.
        B.Add<PacMan>(pac, "HorizontalTransform", starts, "Center", fruit.transform, "CenterLeft", left,
            "CenterRight", right, "m_MaxVelocity", 8f, "m_StartDelay", 1.5f, "m_BlinkDelayStart", 1f, "m_RunCount", 2, "Fruit", fruit,
            "Laser", Beam(pac.transform, "PacManLaser", 0, 0.8f, 0, 4), "m_LaserPhaseDuration", 4f, "m_RotateVelocity", 90f, "m_TiredPhaseDuration", 4f,
            "m_WeaponRun", Gun(pac.transform, "PacManRunGun", 0, 0, 2, true, 180), "m_WeaponCenter", Gun(pac.transform, "PacManCenterGun", 0, 0, 1.5f, true, 45, 135, 225, 315),
            "m_WeaponRunRateOnRun", 2f, "m_WeaponRunRateOnStill", 0.7f, "m_EatAnimSprite", eat, "m_Sprite", sprite,
            "m_DefaultAnimName", "pacman_eat", "m_DieAnimName", "pacman_die", "m_Animator", anim);
        B.Add<Boss>(root, "m_BossEnnemy", ennemy);
        return root;
    }

    static GameObject SnakePrefab()
    {
        GameObject part = Host.Prefab("SnakePart");
        part.layer = 9;
        // The part stands at world y 8.5.
        part.transform.position = new Vector3(0, 8.5f, 0);
        part.AddComponent<SpriteRenderer>().sprite = B.Sprite("SnakePart");
        // Each part has 2 HP, a hit box of radius 0.4 and drops 1 coin.
        Ennemy ennemy = Foe(part, 2, 1, part, 0.4f);
        // The part's Hitbox serves both CSnakePart and the part's own Bullet, and a BulletMissile
        // aimed at the closest player sits on the same object.
        B.Add<CSnakePart>(part, "m_EnnemyComp", ennemy, "m_HitBox", part.GetComponent<Hitbox>(),
            "m_Bullet", B.Add<Bullet>(part, "m_Friendly", false, "m_HitBox", part.GetComponent<Hitbox>(), "m_DestroyOnExitScreen", false),
            "m_Missile", B.Add<BulletMissile>(part, "m_AutoTargetType", AutoTargetType.ClosestPlayer, "m_MaxRotPerSec", 400f));

        GameObject root = Host.Prefab("SnakeBoss");
        // The body Ennemy has 40 HP but no renderer, sprites or hit boxes, which is why
        // m_ChangeSpriteOnHit is false.
        Ennemy body = B.Add<Ennemy>(root, "m_MaxHP", 40, "m_ChangeSpriteOnHit", false);
        B.Add<CSnake>(root, "m_SnakePartRef", part);
        B.Add<Boss>(root, "m_BossEnnemy", body);
        return root;
    }

    static GameObject LifeBarPrefab()
    {
        GameObject bar = Host.Prefab("LifeBar");
        // The bar is placed at world y 7.4.
        bar.transform.position = new Vector3(0, 7.4f, 0);
        GameObject cnt = B.Obj("LifeBarCnt", bar.transform);
        // The fill has its own container nested inside cnt, so LifeBarBoss receives the fill's
        // container separately from the outer one.
        GameObject fillCnt = B.Obj("LifeBarFillCnt", cnt.transform);
        B.Add<LifeBarBoss>(bar, "m_Left", B.SpriteObj("LifeBarLeft", cnt.transform), "m_Right", B.SpriteObj("LifeBarRight", cnt.transform),
            "m_Back", B.SpriteObj("LifeBarBack", cnt.transform), "m_Fill", B.SpriteObj("LifeBarFill", fillCnt.transform), "m_Cnt", cnt, "m_fillCnt", fillCnt,
            "m_ApparitionTime", 1f);
        return bar;
    }
}
