/*
 * Runs a boss as a phase machine stepped by Update. In the move phase it waits at a random start
 * point, then runs straight across the screen and stops once it has left it. After more than
 * m_RunCount runs the fruit shows and the start point becomes a center point. Touching layer 16
 * starts a spinning, vulnerable laser phase, then a timed tired phase, then an exit that walks
 * right off screen and restarts the move phase; death reported by the Ennemy component ends the
 * cycle.
 */
using UnityEngine;

public class PacMan : MonoBehaviour
{
    public Transform[] VerticalTransform;
    public Transform[] HorizontalTransform;
    public Transform Center;
    public Transform CenterLeft;
    public Transform CenterRight;
    //Vitesse de mouvement courante
    public float m_CurrentVelocity;
    //Vitesse de déplacement constante
    public float m_MaxVelocity;
    //Direction de mouvement courante
    public Vector3 m_CurrentDirection;
    //Est-on invincible ?
    public bool m_IsInvincible;

    //Délai de départ
    public float m_StartDelay;
    private float m_WaitTime;

    /// <summary>
    /// m_CurrentPhase holds one of these, and Update dispatches on it; PHASE_DEAD has no update
    /// branch.
    /// </summary>
    static int PHASE_MOVE = 0;
    static int PHASE_LASER = 1;
    static int PHASE_TIRED = 2;
    static int PHASE_EXIT_TIRED = 3;
    static int PHASE_DEAD = 4;

    private int m_CurrentPhase;

    /// <summary>
    /// Once m_CurrentRunCount exceeds this, the fruit appears and the next run starts from a center
    /// point: with 4, that happens after the fifth finished run.
    /// </summary>
    public int m_RunCount = 4;
    public int m_CurrentRunCount;
    /// <summary>
    /// Set once the boss has been on screen during the current run, so leaving the screen ends the
    /// run only after it has entered it.
    /// </summary>
    public bool m_WasInside;

    public GameObject Fruit;
    public GameObject Laser;
    public float m_LaserPhaseDuration;
    public float m_LaserPhaseStart;
    public float m_RotateVelocity;

    public float m_TiredPhaseDuration;
    public float m_TiredPhaseStart;

    public Weapon m_WeaponRun;
    public Weapon m_WeaponCenter;

    public Transform m_SelectedTransform;
    public float m_BlinkDelayStart;

    public float m_WeaponRunRateOnRun;
    public float m_WeaponRunRateOnStill;

    private Ennemy m_EnnemyComponent;

    public GameObject m_EatAnimSprite;
    public GameObject m_Sprite;

    public string m_DefaultAnimName;
    public string m_DieAnimName;
    public Animator m_Animator;
    void Start()
    {
        m_WeaponRun.gameObject.SetActive(false);
        m_WeaponCenter.gameObject.SetActive(false);
        m_EnnemyComponent = GetComponent<Ennemy>();
        setPhaseMove();
    }
    void Update()
    {
        if(m_CurrentPhase == PHASE_MOVE)
        {
            updatePhaseMove();
        }else if(m_CurrentPhase == PHASE_LASER)
        {
            updatePhaseLaser();
        }
        else if(m_CurrentPhase == PHASE_TIRED)
        {
            updatePhaseTired();
        }
        else if(m_CurrentPhase == PHASE_EXIT_TIRED)
        {
            updatePhaseExitTired();
        }
        // Checked after the phase update each frame; setDead then disables the component, so
        // Update stops running.
        if (m_EnnemyComponent != null)
        {
            if (m_EnnemyComponent.GetJustDied())
            {
                m_EnnemyComponent.Explode();
                setDead();
            }
        }
    }

    /// <summary>
    /// Hides the fruit and starts the laser phase when an object on layer 16 enters the trigger.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 16)
            {
                Fruit.SetActive(false);
                setPhaseLaser();
            }
    }

    /// <summary>
    /// Places the boss on its next start point, facing along that point's up axis, with velocity 0
    /// so updatePhaseMove waits before the run. After more than m_RunCount runs it picks CenterLeft
    /// or CenterRight at even odds; otherwise it picks any entry of HorizontalTransform.
    /// </summary>
    void choseRandomHT()
    {
        if(m_CurrentRunCount > m_RunCount)
        {
            int i = Random.Range(0, 2);
            if(i == 0)
            {
                m_SelectedTransform = CenterRight;
            }else
            {
                m_SelectedTransform = CenterLeft;
            }
            transform.position = m_SelectedTransform.position;
        }else
        {
                //Choix aléatoire du point de sortie de la liste
            int r = Random.Range(0, HorizontalTransform.Length);

            
            transform.position = HorizontalTransform[r].position;
            m_SelectedTransform = HorizontalTransform[r];
        }
        m_CurrentDirection = m_SelectedTransform.up;
        m_EatAnimSprite.transform.localRotation = m_SelectedTransform.localRotation;
        m_CurrentVelocity = 0;

    }
    
    void choseRandomVT()
    {
                //Choix aléatoire du point de sortie de la liste
        int r = Random.Range(0,VerticalTransform.Length);

    }

    void updatePhaseMove()
    {
        // A still boss waits m_StartDelay seconds from m_WaitTime, and the start point's
        // BlinkMessage blinks during the last m_BlinkDelayStart seconds: with delay 3 and blink 1,
        // blinking starts at 2 s.
        if (m_CurrentVelocity == 0)
        {
            if (CustomDelta.INSTANCE.GetTimeSinceBegining() - m_WaitTime >= m_StartDelay)
            {
                startMove();
            }else if(CustomDelta.INSTANCE.GetTimeSinceBegining() - m_WaitTime >= m_StartDelay - m_BlinkDelayStart )
            {
                if(m_SelectedTransform != null)
                {
                    BlinkMessage bm = m_SelectedTransform.GetComponent<BlinkMessage>();
                    if(bm !=null)
                    {
                        bm.startBlink();
                    }
                }
                
            }
        }
        else if (m_CurrentVelocity > 0)
        {
            if (!GameData.INSTANCE.isInsideScreen(transform.position))
            {
                if (m_WasInside)
                {
                    stopMove();
                }
            }else
            {
                m_WasInside = true;
            }
            transform.position += m_CurrentVelocity * m_CurrentDirection * CustomDelta.INSTANCE.GetDeltaTime();
        }
    }
    void updatePhaseLaser()
    {
        // Spins in place at m_RotateVelocity degrees per second until m_LaserPhaseDuration has
        // passed since setPhaseLaser.
        transform.Rotate(new Vector3(0, 0, m_RotateVelocity * CustomDelta.INSTANCE.GetDeltaTime()));
        if(CustomDelta.INSTANCE.GetTimeSinceBegining() - m_LaserPhaseStart >= m_LaserPhaseDuration)
        {
            setPhaseTired();
        }
    }
    void updatePhaseTired()
    {
        if (CustomDelta.INSTANCE.GetTimeSinceBegining() - m_TiredPhaseStart >= m_TiredPhaseDuration)
        {
            setPhaseExitTired();
        }
    }
    void updatePhaseExitTired()
    {
        // Walks right at half speed. On leaving the screen, setPhaseMove zeroes the velocity and
        // moves the boss, so the step below moves nothing that frame.
        if (m_CurrentVelocity > 0)
        {
            if (!GameData.INSTANCE.isInsideScreen(transform.position))
            {
                    setPhaseMove();   
            }
            transform.position += m_CurrentVelocity * m_CurrentDirection * CustomDelta.INSTANCE.GetDeltaTime();
        }
    }

    /// <summary>
    /// Restarts the run cycle. The run count goes back to 0 before choseRandomHT, so the first
    /// start point comes from HorizontalTransform; the boss is not vulnerable, and m_WaitTime
    /// starts the start delay.
    /// </summary>
    void setPhaseMove()
    {
        m_EatAnimSprite.SetActive(true);
        m_Sprite.SetActive(false);
        this.enabled = true;
        m_CurrentPhase = PHASE_MOVE;
        m_CurrentVelocity = 0;
        m_CurrentRunCount = 0;
        choseRandomHT();
        m_WasInside = false;
        Fruit.SetActive(false);
        Laser.SetActive(false);
        m_EnnemyComponent.m_Vulnerable = false;
        m_WeaponRun.gameObject.SetActive(true);
        m_WaitTime = CustomDelta.INSTANCE.GetTimeSinceBegining();
        m_WeaponRun.m_FireRate = m_WeaponRunRateOnRun;
    }

    /// <summary>
    /// Moves the boss onto the fruit, turns on the laser and center weapon, and makes it vulnerable
    /// for m_LaserPhaseDuration.
    /// </summary>
    void setPhaseLaser()
    {
        m_EatAnimSprite.SetActive(false);
        m_Sprite.SetActive(true);
        m_CurrentPhase = PHASE_LASER;
        m_LaserPhaseStart = CustomDelta.INSTANCE.GetTimeSinceBegining();
        m_CurrentVelocity = 0;
        transform.position = Fruit.transform.position;
        Laser.SetActive(true);
        m_EnnemyComponent.m_Vulnerable = true;
        m_WeaponCenter.gameObject.SetActive(true);
        m_WeaponRun.gameObject.SetActive(false);
        m_WeaponRun.m_FireRate = m_WeaponRunRateOnStill;
    }
    void setPhaseTired()
    {
        m_EatAnimSprite.SetActive(false);
        m_Sprite.SetActive(true);
        Debug.Log("TiredPhase");
        m_CurrentPhase = PHASE_TIRED;
        m_CurrentVelocity = 0;
        Laser.SetActive(false);
        m_EnnemyComponent.m_Vulnerable = true;
        m_TiredPhaseStart = CustomDelta.INSTANCE.GetTimeSinceBegining();
        m_WeaponCenter.gameObject.SetActive(false);
        m_WeaponRun.gameObject.SetActive(true);
    }
    void setPhaseExitTired()
    {
        Debug.Log("TiredPhase");
        m_CurrentPhase = PHASE_EXIT_TIRED;
        m_CurrentVelocity = m_MaxVelocity / 2;
        m_CurrentDirection = Vector3.right;
        transform.right = m_CurrentDirection;
    }
    void startMove()
    {
        m_CurrentVelocity = m_MaxVelocity;
        m_WeaponRun.gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends a run. The count goes up before choseRandomHT, so the run that makes it exceed
    /// m_RunCount both shows the fruit and sends the next start to a center point.
    /// </summary>
    void stopMove()
    {
        m_CurrentVelocity = 0;
        m_WaitTime = CustomDelta.INSTANCE.GetTimeSinceBegining();
        m_CurrentRunCount ++;
        if(m_CurrentRunCount > m_RunCount)
        {
            Fruit.SetActive(true);
        }
        choseRandomHT();
        m_WasInside = false;
        m_WeaponRun.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reports the boss finished, stops both weapons, and plays the die animation on the eat sprite
    /// before disabling this component.
    /// </summary>
    void setDead()
    {
        EnnemyManager.INSTANCE.NotifyBossFinished(true);
        m_CurrentVelocity = 0;
        m_CurrentPhase = PHASE_DEAD;
        m_WeaponRun.StopShoot();
        m_WeaponCenter.StopShoot();
        Laser.gameObject.SetActive(false);
        m_WeaponRun.gameObject.SetActive(false);
        m_WeaponCenter.gameObject.SetActive(false);
        this.enabled = false;
        m_EatAnimSprite.SetActive(true);
        m_Sprite.SetActive(false);
        m_Animator.Play(m_DieAnimName);
    }

    public void disable()
    {
        gameObject.SetActive(false);
    }

    private void reset()
    {
        m_EnnemyComponent.reset();
        gameObject.SetActive(true);
    }
}
