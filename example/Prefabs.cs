/*
 * Builds the Game scene's shared prefabs: the explosion, player weapons, bullet pools, coins,
 * collectibles, wave enemies and their patrol and path waypoints. Small helpers turn flat float
 * arrays into shoot points (Arm, Ring) or waypoints (Line, Patrol), so each prefab fits on one
 * call. Enemies returns the EnnemyManager with every prefab and path already set, and Bosses.Build
 * then adds the bosses to it. s_Explosion must be set before Enemies or the Bosses run, because
 * Foe and EnnemyMine read it. Ship wires the player to the HUD texts and life images made in Game.
 */
using UnityEngine;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// The Game scene's player, weapons, bullets, coins, wave enemies and their paths (the bosses are
/// in Bosses.cs). Bullet pool indexes: 0 player bullet, 1 enemy bullet, 2 player missile, 3 enemy missile.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Set once per Game build and shared with Bosses.
    /// </summary>
    internal static GameObject s_Explosion;
    static GameObject s_WeaponCollectible;

    static GameObject Prefab(string name, int layer = 0)
    {
        GameObject go = Host.Prefab(name);
        go.layer = layer;
        // The sprite is looked up by the object's own name, so each prefab needs a sprite of the
        // same name.
        go.AddComponent<SpriteRenderer>().sprite = B.Sprite(name);
        return go;
    }

    /// <summary>
    /// A prefab that plays one clip and calls method at its end.
    /// </summary>
    static GameObject Animated(string name, float length, string method)
    {
        GameObject go = Prefab(name);
        // The event time equals the clip length, so the method runs exactly as the clip ends.
        go.AddComponent<Animator>().AddClip(name, length, new AnimationEvent { time = length, functionName = method });
        return go;
    }

    static GameObject Explosion()
    {
        GameObject go = Prefab("Explosion");
        go.AddComponent<Erase>();
        // DestroyIt runs at 0.5, the end of the clip.
        go.AddComponent<Animation>().AddClip("0", 0.5f, new AnimationEvent { time = 0.5f, functionName = "DestroyIt" });
        go.AddComponent<AnimTimeScale>();
        return go;
    }

    /// <summary>
    /// Shoot points as x, y, angle triples (angle 0 fires up); none fires from the weapon itself.
    /// Missiles fly along their right axis, so their points turn a quarter more.
    /// </summary>
    static Weapon Arm(GameObject go, int level, float rate, int type, params float[] points)
    {
        // Only whole triples count: seven values give two points, and the last value is ignored.
        object[] shootPoints = new object[points.Length / 3];
        for (int i = 0; i < shootPoints.Length; i++)
        {
            Transform p = B.Obj(go.name + "Point" + i, go.transform, points[i * 3], points[i * 3 + 1]).transform;
            // For example, a missile point at angle 30 is turned to 120.
            p.localRotation = Quaternion.Euler(0, 0, points[i * 3 + 2] + (type >= 2 ? 90 : 0));
            shootPoints[i] = p;
        }
        // Even types (0, 2) are player-friendly and odd types are enemy. Only missiles (type 2 or
        // more) orient to their point.
        return B.Add<Weapon>(go, "m_level", level, "m_FireRate", rate, "m_Type", type, "m_Friendly", type % 2 == 0, "m_ShootPoints", shootPoints, "m_Orient", type >= 2);
    }

    /// <summary>
    /// n points around the centre, the first at angle first.
    /// </summary>
    static float[] Ring(int n, float first)
    {
        // Every point stays at the centre (0, 0); only its angle is set. Ring(4, 45) gives 45,
        // 135, 225 and 315.
        float[] points = new float[n * 3];
        for (int i = 0; i < n; i++)
        {
            points[i * 3 + 2] = first + i * 360f / n;
        }
        return points;
    }

    static WeaponSet Guns(GameObject owner, string name, float rate, int type, params float[] points)
    {
        // Each set holds one weapon on a child named name, at level 0.
        return new WeaponSet { m_Weapons = new GearWeap[] { Arm(B.Obj(name, owner.transform), 0, rate, type, points) } };
    }

    static GameObject CoinPrefab()
    {
        GameObject coin = Host.Prefab("Coin");
        coin.AddComponent<AudioSource>();
        B.Add<Coin>(coin, "m_Sprite", B.SpriteObj("CoinSprite", coin.transform).transform, "m_Speed", 2f, "m_MaxRotPerSec", 720f);
        return coin;
    }

    static MonoBulletPool Pool(Transform parent, string name, int type, float speed, float radius, int damages, float lifeTime, int count)
    {
        GameObject bullet = Prefab(name);
        // The hit box stores the squared radius: 0.3 becomes 0.09.
        Hitbox hitBox = B.Add<Hitbox>(bullet, "m_SqrSize", radius * radius);
        // Types 0 and 1 fly straight (m_FixedDir). Types 2 and 3 get a homing BulletMissile below.
        B.Add<Bullet>(bullet, "m_FixedDir", type < 2, "m_Friendly", type % 2 == 0, "m_Speed", speed, "m_HitBox", hitBox, "m_Damages", damages,
            "m_LifeTime", lifeTime, "m_Type", type);
        if (type >= 2)
        {
            // Player missiles seek the closest enemy and turn at up to 1500 per second, while
            // enemy missiles seek the closest player at 300.
            B.Add<BulletMissile>(bullet, "m_AutoTargetType", type == 2 ? AutoTargetType.ClosestEnnemy : AutoTargetType.ClosestPlayer,
                "m_MaxRotPerSec", type == 2 ? 1500f : 300f);
        }
        // The bullet array starts as count null slots, with m_Generate true.
        return B.Add<MonoBulletPool>(B.Obj(name + "Pool", parent), "m_BulletBase", bullet, "m_Bullets", new object[count], "m_Generate", true);
    }

    static void Pools()
    {
        GameObject pools = B.Obj("BulletsPool");
        // The order of this array sets the pool indexes (0 to 3) that weapons select through
        // m_Type. Plain bullets get a lifetime of -1, and missiles get 3 and 5.
        B.Add<BulletsPool>(pools, "m_BulletPools", new object[] {
            Pool(pools.transform, "PlayerBullet", 0, 14, 0.1f, 1, -1, 60),
            Pool(pools.transform, "EnnemyBullet", 1, 5, 0.3f, 1, -1, 100),
            Pool(pools.transform, "PlayerMissile", 2, 8, 0.1f, 3, 3, 20),
            Pool(pools.transform, "EnnemyMissile", 3, 4, 0.3f, 1, 5, 20) });
    }

    static GameObject LaserPrefab(string name, int level, float width, int damage, float step)
    {
        GameObject go = Prefab(name);
        // The collision box and the start and end sprites start inactive.
        GameObject box = Inactive(B.Obj(name + "Box", go.transform));
        box.AddComponent<BoxCollider2D>();
        // The mask 1 << 9 makes the beam test only layer 9, the enemy layer.
        Laser laser = B.Add<Laser>(go, "m_level", level, "DamageStep", step, "Damage", damage, "MaxLenght", 16f, "Width", width, "BoxCollision", box,
            "m_LayerMask", (LayerMask)(1 << 9), "m_Sprite", B.SpriteObj(name + "Beam", box.transform),
            "m_SpriteBegining", Inactive(B.SpriteObj(name + "Start", go.transform)), "m_SpriteEnd", Inactive(B.SpriteObj(name + "End", go.transform)));
        B.Add<LaserMonoBehaviour>(box, "m_LaserAssociated", laser);
        return go;
    }

    static GameObject DronePrefab(GameObject drone, GearWeap weapon)
    {
        // A drone holds exactly one weapon.
        B.Add<Drone>(drone, "m_Damping", 0.2f, "Weapons", new object[] { weapon });
        return drone;
    }

    static void Weapons()
    {
        // The drone's gun gets no points, so it fires from the drone itself at rate 4.
        GameObject drone = Prefab("BaseDrone");
        GameObject laserDrone = LaserPrefab("DroneLaser", 0, 0.2f, 1, 4);
        B.Add<WeaponListing>(B.Obj("WeaponListing"),
            "BaseWeapon", Arm(Prefab("BaseWeapon"), 0, 6, 0, 0, 0.3f, 0),
            "BaseWeapon02", Arm(Prefab("BaseWeapon02"), 1, 7, 0, -0.2f, 0.3f, 0, 0.2f, 0.3f, 0),
            "BaseWeapon03", Arm(Prefab("BaseWeapon03"), 2, 8, 0, 0, 0.3f, 0, -0.25f, 0.25f, 12, 0.25f, 0.25f, -12),
            "Laser01", LaserPrefab("Laser01", 0, 0.3f, 2, 4), "Laser02", LaserPrefab("Laser02", 1, 0.5f, 3, 6), "Laser03", LaserPrefab("Laser03", 2, 0.7f, 4, 8),
            "Sec_base01", Arm(Prefab("Sec_base01"), 0, 1.5f, 2, 0, 0, 0),
            "Sec_base02", Arm(Prefab("Sec_base02"), 1, 2.5f, 2, 0, 0, 30, 0, 0, -30),
            "BaseDrone", DronePrefab(drone, Arm(drone, 0, 4, 0)), "DroneLaser", DronePrefab(laserDrone, laserDrone.GetComponent<Laser>()));
    }

    static GameObject Collectible(string name)
    {
        // Collectibles sit on layer 14, have a 0.8 by 0.8 collider and drift down at 1.5.
        GameObject go = Prefab(name, 14);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        B.Add<Move>(go, "m_Speed", new Vector3(0, -1.5f, 0));
        return go;
    }

    /// <summary>
    /// An enemy on layer 9: a box for contacts and the laser, a round hit box for bullets. The hit
    /// box's serialized position lies far off until its first Update, so a new enemy is not hit
    /// where the prefab stands.
    /// </summary>
    static Ennemy Foe(string name, int hp, int coins, float width, float height, float radius)
    {
        GameObject go = Prefab(name, 9);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        // The squared radius is stored: 0.5 becomes 0.25.
        Hitbox hitBox = B.Add<Hitbox>(go, "m_SqrSize", radius * radius, "m_Pos", new Vector2(0, 100));
        SpriteRenderer r = go.GetComponent<SpriteRenderer>();
        return B.Add<Ennemy>(go, "m_MaxHP", hp, "m_CoinsAmount", coins, "m_ExplosionSprite", s_Explosion, "m_Renderer", r, "m_NormalSprite", r.sprite,
            "m_HitSprite", B.Sprite(name + "Hit"), "m_HitBoxes", new object[] { hitBox });
    }

    static GameObject Mover(Ennemy foe, params WeaponSet[] sets)
    {
        // An empty params list leaves the enemy with no weapon sets, as for TetrisLine and the
        // unbreakable block.
        foe.m_WeaponsSets = sets;
        B.Add<EnnemyBase>(foe.gameObject, "m_Move", false);
        return foe.gameObject;
    }

    /// <summary>
    /// Waypoints from x, y pairs.
    /// </summary>
    static object[] Line(Transform parent, string name, params float[] xy)
    {
        // An odd trailing value is dropped. Points are named name + "_" + i.
        object[] points = new object[xy.Length / 2];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = B.Obj(name + "_" + i, parent, xy[i * 2], xy[i * 2 + 1]).transform;
        }
        return points;
    }

    /// <summary>
    /// A patrol template: enter and exit points, then per waypoint x, y, stop time, weapon set
    /// fired while stopped there and weapon set fired on the way from there (-1 none).
    /// </summary>
    static PatrolBetweenTwoPoints Patrol(Transform parent, int index, int loops, float[] enterExit, params float[] p)
    {
        GameObject go = B.Obj("Patrol" + index, parent);
        // Each waypoint takes five values, so any incomplete group at the end is ignored.
        // enterExit must hold at least four values: enter x, y, then exit x, y.
        int n = p.Length / 5;
        object[] points = new object[n];
        float[] stops = new float[n];
        int[] onStop = new int[n];
        int[] between = new int[n];
        for (int i = 0; i < n; i++)
        {
            points[i] = B.Obj("Patrol" + index + "_" + i, go.transform, p[i * 5], p[i * 5 + 1]).transform;
            stops[i] = p[i * 5 + 2];
            // The weapon-set indexes are stored as floats in p and cast here, so -1 stays -1.
            onStop[i] = (int)p[i * 5 + 3];
            between[i] = (int)p[i * 5 + 4];
        }
        return B.Add<PatrolBetweenTwoPoints>(go, "m_AutoInit", false, "m_Waypoints", points, "m_StopTime", stops, "m_ShootWhenStoppedAtPoint", onStop,
            "m_ShootBetweenPoints", between, "m_LoopCount", loops, "m_GoToFirstPointSpeed", 4f,
            "m_EnterPoint", B.Obj("Patrol" + index + "_Enter", go.transform, enterExit[0], enterExit[1]).transform,
            "m_ExitPoint", B.Obj("Patrol" + index + "_Exit", go.transform, enterExit[2], enterExit[3]).transform);
    }

    static EnnemyManager Enemies(bool dontSpawn)
    {
        // BaseEnnemy has 3 HP and 2 coins and fires one enemy bullet down (180) from (0, -0.4)
        // every 0.8.
        Ennemy foe = Foe("BaseEnnemy", 3, 2, 0.9f, 0.9f, 0.5f);
        GameObject baseEnnemy = Mover(foe, Guns(foe.gameObject, "Gun", 0.8f, 1, 0, -0.4f, 180));
        foe = Foe("Tourbilol", 25, 12, 1.4f, 1.4f, 0.75f);
        // The Spray set fires four bullets in a cross from the centre. The Launcher set fires an
        // enemy missile down, at angle 180 plus the missile quarter turn.
        GameObject tourbilol = Mover(foe, Guns(foe.gameObject, "Spray", 2, 1, Ring(4, 0)), Guns(foe.gameObject, "Launcher", 0.5f, 3, 0, 0, 180));
        B.Add<Rotate>(tourbilol, "m_Speed", new Vector3(0, 0, 90));
        GameObject mine = Foe("Mines", 3, 3, 0.8f, 0.8f, 0.45f).gameObject;
        // On death the mine fires four diagonal bullets. Its explosion weapon fires eight at
        // 45-degree steps.
        B.Add<EnnemyMine>(mine, "m_DeathWeapon", Arm(B.Obj("DeathGun", mine.transform), 0, 1, 1, Ring(4, 45)),
            "m_ExplosionWeapon", Arm(B.Obj("ExplosionGun", mine.transform), 0, 1, 1, Ring(8, 0)), "m_DeathAnim", s_Explosion, "m_ExplosionAnim", s_Explosion,
            "m_SpriteBlink", B.Sprite("MineBlink"));
        // This enemy is 4 wide and 1 tall, and it has no weapons.
        GameObject line = Mover(Foe("TetrisLine", 30, 8, 4, 1, 0.5f));
        line.AddComponent<BlockBulletsVertical>();
        Ennemy block = Foe("TetrisBlockUnbreakable", 1, 0, 1, 1, 0.5f);
        // This block has 1 HP but cannot be hurt while m_Vulnerable is false.
        block.m_Vulnerable = false;
        Mover(block);
        GameObject life = Collectible("LifeCollectible");
        life.AddComponent<LifeCollectable>();
        s_WeaponCollectible = Collectible("WeaponCollectible");
        s_WeaponCollectible.AddComponent<WeaponCollectable>();

        Transform patrols = B.Obj("Patrols").transform;
        float[] top = { 0, 9.5f, 0, 10 };
        // The list index is each template's number. Patrol 0, for example, loops twice, enters
        // from (0, 9.5), stops 2.5 at (0, 4.5) firing set 0, then stops 2 at each of (-3, 3) and
        // (3, 3), firing set 0 there and set 1 on leaving.
        object[] templates = {
            Patrol(patrols, 0, 2, top, 0, 4.5f, 2.5f, 0, -1, -3, 3, 2, 0, 1, 3, 3, 2, 0, 1),
            Patrol(patrols, 1, -1, new float[] { -7, 7, -7, 7 }, -3, 7, 0, -1, -1, -3, 3, 0, -1, 0, -5, 1, 0, -1, -1, -5, -9.5f, 0, -1, -1),
            Patrol(patrols, 2, -1, new float[] { 7, 7, 7, 7 }, 3, 7, 0, -1, -1, 3, 3, 0, -1, 0, 5, 1, 0, -1, -1, 5, -9.5f, 0, -1, -1),
            Patrol(patrols, 3, -1, new float[] { -7.5f, 5, 7.5f, 5 }, -3, 5, 3, 0, -1, 3, 5, 3, 0, 1, 7.5f, 5, 0, -1, -1),
            Patrol(patrols, 4, 2, top, -3, 4, 2.5f, 0, 1, 3, 4, 2.5f, 0, 1),
            Patrol(patrols, 5, -1, top, 0, 5, 0, -1, -1, -4, 3, 0, -1, 0, 4, 1, 0, -1, 0, 0, -9.5f, 0, -1, -1) };

        Transform paths = B.Obj("Paths").transform;
        paths.gameObject.AddComponent<Path>();
        EnnemyManager manager = B.Add<EnnemyManager>(B.Obj("EnnemyManager"), "m_DontSpawnEnything", dontSpawn, "m_PatrolPoints", templates,
            "m_SpawnBonus", Line(paths, "SpawnBonus", -2, 9, 2, 9), "m_WeaponCollectible", s_WeaponCollectible, "m_LifeCollectible", life,
            "m_BaseEnnemy", baseEnnemy, "m_Tourbilol", tourbilol, "m_Mines", mine, "m_TetrisLine", line, "m_TetrisBlockUnbreakable", block.gameObject,
            "m_Path0", Line(paths, "Path0", -2, 9.5f, -4, 2, -2, -9.5f), "m_Path1", Line(paths, "Path1", 2, 9.5f, 4, 2, 2, -9.5f),
            "m_PathCenterLtR", Line(paths, "PathCenter", -7, 1, 7, 1), "m_PathTOPLtR", Line(paths, "PathTop", -7, 6, 7, 6));
        for (int i = 0; i < 5; i++)
        {
            // These waypoint lists are stored in fields named by their index, m_PathMines0 to
            // m_PathMines4, which are vertical lanes at x -4, -2, 0, 2 and 4.
            B.Set(manager, "m_PathMines" + i, Line(paths, "PathMines" + i, i * 2 - 4, 9.5f, i * 2 - 4, -9.5f));
        }
        for (int i = 0; i < 12; i++)
        {
            // The 12 vertical lanes run from x -5.5 to 5.5 in steps of 1, each from the top (y
            // 9.5) to the bottom (y -9.5).
            B.Set(manager, "m_PathArray" + i, Line(paths, "PathArray" + i, i - 5.5f, 9.5f, i - 5.5f, -9.5f));
        }
        return manager;
    }

    static Player Ship(Text score, object[] lives)
    {
        // The teleport target and the ship both start at (0, -5), which is the player spawn that
        // GameData receives in Game.
        GameObject target = B.SpriteObj("TeleportTarget", null, 0, -5);
        TeleportTarget marker = target.AddComponent<TeleportTarget>();
        marker.Motion.Damping = 0.3f;
        marker.Motion.Velocity = 10;

        GameObject ship = B.Obj("Player", null, 0, -5);
        // The solid box is 0.8 wide, while the hit box that takes damage is a smaller 0.3 child.
        BoxCollider2D solid = ship.AddComponent<BoxCollider2D>();
        solid.size = new Vector2(0.8f, 0.8f);
        solid.isTrigger = false;
        Player player = ship.AddComponent<Player>();
        GameObject hitBox = B.Obj("HitBox", ship.transform, 0, 0, 8);
        hitBox.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        object[] reactors = new object[3];
        for (int i = 0; i < 3; i++)
        {
            // There is one reactor per ReactorState value 0 to 2. Each is named after its state
            // and placed just below the ship.
            reactors[i] = B.Add<Reactor>(B.SpriteObj("Reactor" + (ReactorState)i, ship.transform, 0, -0.6f), "m_State", (ReactorState)i, "m_Player", player).gameObject;
        }
        B.Add<Player>(ship, "m_SpriteShip", B.SpriteObj("Ship", ship.transform), "m_DirMoveSprites", new object[] { B.Sprite("ShipLeft"), B.Sprite("ShipLevel"), B.Sprite("ShipRight") },
            "m_HitBox", B.Add<PlayerHitBox>(hitBox, "m_PlayerAssociated", player), "m_Reactors", reactors);
        player.Motion.Damping = 0.25f;
        player.Motion.Velocity = 7;

        PlayerTeleport teleport = player.Teleport;
        teleport.NRGMax = 1;
        teleport.NRGReloadRate = 0.4f;
        teleport.NRGUseRate = 1;
        teleport.TimeScale = 0.3f;
        teleport.Destination = target.transform;
        // The flash calls "Destroy" at 0.3, its full length.
        teleport.m_TpDisapearSprite = Animated("TeleportFlash", 0.3f, "Destroy");
        B.Add<DisableObject>(teleport.m_TpDisapearSprite, "ObjToDisable", teleport.m_TpDisapearSprite);

        PlayerWeaponManager weapons = player.WaponManager;
        weapons.PrimaryTransform = B.Obj("PrimaryPos", ship.transform, 0, 0.5f).transform;
        weapons.SecondaryPosition = new Transform[] { B.Obj("SecondaryLeft", ship.transform, -0.5f, 0.1f).transform, B.Obj("SecondaryRight", ship.transform, 0.5f, 0.1f).transform };
        weapons.DronePosition = new Transform[] { B.Obj("DroneLeft", ship.transform, -1.2f, -0.4f).transform, B.Obj("DroneRight", ship.transform, 1.2f, -0.4f).transform };
        weapons.PrimarySelection = new WeaponListing.WeaponsPrimaryEnum[] { WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE };

        PlayerDeathManager death = player.DeathManager;
        death.m_DeathSprite = s_Explosion;
        // lives are the three HUD life images made in Game, and score is the HUD score text.
        B.Set(death, "m_ImagesLives", lives);
        death.m_RespawnTime = 2;
        death.m_InvulTime = 2;
        B.Set(player.ScoreManager, "m_ScoreText", score);
        B.Set(player.ScoreManager, "m_LerpSpeed", 3f);
        return player;
    }
}
