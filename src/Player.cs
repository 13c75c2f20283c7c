/*
 * Drives the player ship by delegating to serializable helpers: Motion turns input into velocity,
 * Teleport, WaponManager and ScoreManager run their own updates, and DeathManager decides whether
 * input is taken at all. Start hands the helpers this object, places the ship on the first spawn
 * point, and registers it as a game-state listener; OnDestroy unregisters it. FixedUpdate applies
 * velocity only when not teleporting, not awaiting respawn and not on the frame after a teleport.
 */
using UnityEngine;
using UnityEngine.UI;

//Le RequireComponement ajoutera automatiquement les composants si non existant
//En plus du composant demander à l’ajout du scpit
[RequireComponent(typeof(Rigidbody2D))]
public class Player : MonoBehaviour, GameStateManager.OnGameStateChangeListener
{
    [SerializeField]
    Sprite[] m_DirMoveSprites;
    [SerializeField]
    public SpriteRenderer m_SpriteShip;

    public PlayerHitBox m_HitBox;

    public GameObject[] m_Reactors;

    public PlayerMotion Motion;
    public PlayerTeleport Teleport;
    public PlayerWeaponManager WaponManager;
    public PlayerDeathManager DeathManager;
    public PlayerScoreManager ScoreManager;

    private Rigidbody2D Body;

    /// <summary>
    /// A frame countdown after a teleport before the ship shows again.
    /// </summary>
    int m_FrameBeforeShow = 1;

    // Use this for initialization
    void Start()
    {
        GameStateManager.getIstance().addGameStateChangeListener(this);
        Body = GetComponent<Rigidbody2D>();

        Teleport.start(this);
        WaponManager.start(this.transform);
        DeathManager.start(this);

        transform.position = GameData.INSTANCE.m_PlayerSpawns[0].position;
    }

    void LateUpdate()
    {
        ScoreManager.UpdateDisplay();
    }

    // Update is called once per frame
    void Update()
    {
        // On the Update after a teleport the countdown reaches 0. It then clears isKinematic so
        // physics is back on, clears m_DebugInvul, shows the ship and resets the counter to 1 for
        // the next teleport.
        if(Teleport.m_TeleportedLastFrame)
        {
            m_FrameBeforeShow--;
            if(m_FrameBeforeShow == 0)
            {
                m_FrameBeforeShow = 1;
                DeathManager.m_DebugInvul = false;
                Body.isKinematic = false;
                Teleport.m_TeleportedLastFrame = false;
                Show(true);
            }
        }
        ScoreManager.update();

        if (DeathManager.PlayerCanInteract())
        {
            if (Teleport.isTeleportActivated())
            {
                Motion.update(true);
            }
            else
            {
                Motion.update(false);
            }

            // Sprite by horizontal input: index 2 for right, 0 for left, and 1 when still or
            // teleporting. Each is assigned only when it differs from the current one.
            if (!Teleport.isTeleportActivated() && Input.GetAxis("Horizontal") > 0)
            {                
                if (m_SpriteShip.sprite != m_DirMoveSprites[2])
                {
                    m_SpriteShip.sprite = m_DirMoveSprites[2];
                }
            }
            else if (!Teleport.isTeleportActivated() && Input.GetAxis("Horizontal") < 0)
            {
                if (m_SpriteShip.sprite != m_DirMoveSprites[0])
                {
                    m_SpriteShip.sprite = m_DirMoveSprites[0];
                }
            }
            else
            {
                if (m_SpriteShip.sprite != m_DirMoveSprites[1])
                {
                    m_SpriteShip.sprite = m_DirMoveSprites[1];
                }
            }

            if (DeathManager.CanTp())
            {
                Teleport.update(Body);
            }
            WaponManager.update(!Teleport.CanTeleport());
        }else
        {
            // While waiting for respawn, no input is read and the body is held still.
            // DeathManager.Update below still runs, so the respawn timer keeps counting down.
            Body.velocity = Vector3.zero;
        }
        DeathManager.Update();
    }

    void FixedUpdate()
    {        
        if (!Teleport.isTeleportActivated() && DeathManager.PlayerCanInteract() && !Teleport.m_TeleportedLastFrame)
        {
            Motion.applyMotion(Body);
        }
        else
        {
            Body.velocity = Vector3.zero;
        }
    }

    void OnDestroy()
    {
        GameStateManager.getIstance().removeGameStateChangeListener(this);
    }

    //Ici, je regarde les zones de collision pour les Pickup (le joueur les ramasse
    //Son but est uniquement de recuperer les ameliorations.
    void OnTriggerEnter2D(Collider2D other)
    {
        manageCollision(other);
    }

    public void AddPoints(int Amount)
    {
        ScoreManager.AddPoints(Amount);
    }

    public void AddPointsInstant(int Amount)
    {
        ScoreManager.AddPointsInstant(Amount);
    }

    public void SetHit()
    {
        DeathManager.SetDead();
    }

    public void SetCollide(bool col)
    {
        GetComponent<Collider2D>().enabled = col;
    }

    public void Show(bool show)
    {
        m_SpriteShip.enabled = show;
        WaponManager.ShowAllWeapons(show);
        foreach (GameObject go in m_Reactors)
        {
            go.SetActive(show);
        }
    }

    /// <summary>
    /// Turns the separate hit box object off rather than this object's collider, so pickups are
    /// still collected.
    /// </summary>
    public void SetInvulnerable(bool invul)
    {
        m_HitBox.gameObject.SetActive(!invul);
    }

    /// <summary>
    /// Game over hides the whole player object; the pause and restart callbacks do nothing.
    /// </summary>
    public void OnGameOver()
    {
        gameObject.SetActive(false);
    }

    public void OnGameEnterPause()
    {

    }

    public void OnGameLeavePause()
    {

    }

    public void OnGameRestart()
    {

    }

    /// <summary>
    /// Only objects on layer 14 count. A weapon pickup gives its primary, else its secondary, else
    /// its drone value, so at most one of them, and is destroyed either way; otherwise a
    /// LifeCollectable adds a life.
    /// </summary>
    private void manageCollision(Collider2D other)
    {
        if (other.gameObject.layer == 14)
        {
            WeaponCollectable wc = other.GetComponent<WeaponCollectable>();
            if (wc != null)
            {
                if (wc.m_Primary != WeaponListing.WeaponsPrimaryEnum.NONE)
                {
                    WaponManager.addPrimary(wc.m_Primary);
                }
                else if (wc.m_Secondary != WeaponListing.WeaponSecondaryEnum.NONE)
                {
                    WaponManager.addSecondary(wc.m_Secondary);
                }
                else if (wc.m_DroneValue != 0)
                {
                    WaponManager.addDrone(wc.m_DroneValue);
                }
                wc.destroy();
            }
            else
            {
                LifeCollectable lc = other.GetComponent<LifeCollectable>();
                if (lc != null)
                {
                    Destroy(lc.gameObject);
                    DeathManager.AddLife();
                }
            }
        }
    }
}
