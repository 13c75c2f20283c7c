/*
 * Drives a boss through a four-state machine run from Update. It slides down with its floor until
 * it reaches m_SpawnedPos, then patrols until a countdown starts the throw animation, and each hit
 * from SetHit stuns it. EndCurState closes a throw or a stun, spawns a barrel only for a throw,
 * and resumes patrolling. Hits are copied into the sibling Ennemy component's HP, shorten the
 * throw interval and speed up patrol, and every few hits send a laser toward the next slot in
 * m_Lasers. At zero HP the Die coroutine clears the lasers, drops coins, spins the body off the
 * bottom border and reports the boss finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public enum DonkeyState
{
    spawning,
    Patroling,
    Shooting,
    Damaged
};

public class DonkeyKong : MonoBehaviour
{
    [SerializeField] private float m_TimeBetweenShots = 5;
    [SerializeField] private float m_SpeedUpShot = 0.3f;
    [SerializeField] private float m_SpeedUpPatrol = 0.3f;
    [SerializeField] GameObject m_bareel;
    /// <summary>
    /// Countdown to the next throw in CustomDelta time. It is refilled from m_TimeBetweenShots only
    /// when a throw starts, so a shortened interval takes effect from the following throw.
    /// </summary>
    private float m_TimeBeforeNextShot;
    public int m_MaxHP = 15;
    public int m_CurHp = 15;
    [SerializeField] GameObject m_HeadStun;

    [SerializeField] float m_StunTime = 2;
    float m_CurStunTime = 2;
    /// <summary>
    /// Assigned in Start, so it refers to the most recently started boss.
    /// </summary>
    public static DonkeyKong INSTANCE;
    DonkeyState m_State = DonkeyState.spawning;
    [SerializeField] Transform m_BareelStartPos;

    public GameObject m_LaserExplosionSprite;
    [SerializeField] GameObject m_NotActivatedLaser;
    bool m_IsDead = false;

    public GameObject[] m_Lasers;

    /// <summary>
    /// Number of stunning hits between laser spawns. With 3, the third, sixth and ninth surviving
    /// hits each call SpawnLaser.
    /// </summary>
    int m_BareelCountToSpawnLaser = 3;
    int m_CurBareelBeforeSpawn = 3;

    [SerializeField] GameObject m_SpriteDead;

    public float m_DeadRotateSpeed = 360;
    public float m_FallSpeed = 3;

    DonkeyState m_PreviousState;


    public GameObject m_Floor;

    /// <summary>
    /// Index into m_Lasers of the next slot to fill. It keeps counting past the end of the array.
    /// </summary>
    int m_NextLaserToActivate = 0;
    public Transform m_SpawnedPos;


    // Start is called before the first frame update
    void Start()
    {
        INSTANCE = this;
        m_TimeBeforeNextShot = m_TimeBetweenShots;
        GetComponent<Animator>().Play("space_monkey_");
        m_CurBareelBeforeSpawn = m_BareelCountToSpawnLaser;

        // Pushes this boss's HP values into Ennemy so that both components hold the same numbers.
        GetComponent<Ennemy>().m_MaxHP = m_MaxHP;
        GetComponent<Ennemy>().m_CurrentHP = m_CurHp;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_IsDead) return;
        switch (m_State)
        {
            case DonkeyState.spawning:
                // The boss and its floor move down together at 2 units per second of CustomDelta
                // time.
                transform.position += new Vector3(0, -CustomDelta.INSTANCE.GetDeltaTime() * 2, 0);

                m_Floor.transform.position += new Vector3(0, -CustomDelta.INSTANCE.GetDeltaTime() * 2, 0);

                if (transform.position.y <= m_SpawnedPos.position.y)
                {
                    m_State = DonkeyState.Patroling;
                }
                break;
            case DonkeyState.Patroling:
                m_TimeBeforeNextShot -= CustomDelta.INSTANCE.GetDeltaTime();
                if (m_TimeBeforeNextShot <= 0)
                {
                    m_TimeBeforeNextShot = m_TimeBetweenShots;
                    // Patrol stays paused until EndCurState handles the Shooting state.
                    GetComponent<PatrolBetweenTwoPoints>().SetPaused(true);
                    m_State = DonkeyState.Shooting;
                    GetComponent<Animator>().Play("space_monkey_ATK");
                }
                break;
            // Nothing happens here. The state only changes through EndCurState or through a hit in
            // SetHit.
            case DonkeyState.Shooting:
                break;
            case DonkeyState.Damaged:
                // The stun counts down in CustomDelta time. Once it drops below zero, the frozen
                // animator runs again and EndCurState resumes patrolling.
                m_CurStunTime -= CustomDelta.INSTANCE.GetDeltaTime();
                if (m_CurStunTime < 0)
                {
                    m_HeadStun.SetActive(false);
                    GetComponent<Animator>().speed = 1;
                    EndCurState();
                }
                break;
        }
    }

    IEnumerator Die()
    {
        // Makes repeated starts of the coroutine do nothing after the first one.
        if(!m_IsDead)
        {
            m_IsDead = true;
            m_HeadStun.SetActive(false);
            m_SpriteDead.SetActive(true);
            GetComponent<PatrolBetweenTwoPoints>().SetPaused(true);
            GetComponent<Animator>().speed = 0;
            GetComponent<SpriteRenderer>().enabled = false;

            // A two-second pause measured in CustomDelta time and checked once per frame.
            float waitDead = 2;
            while (waitDead > 0)
            {
                waitDead -= CustomDelta.INSTANCE.GetDeltaTime();
                yield return new WaitForEndOfFrame();
            }

            // Each active laser gets an explosion at its position, and every non-null laser is
            // destroyed either way.
            foreach (GameObject laser in m_Lasers)
            {
                if(laser != null)
                {
                    if (laser.activeSelf)
                    {
                        GameObject explo = Instantiate(m_LaserExplosionSprite);
                        explo.transform.position = laser.transform.position;
                    }
                    Destroy(laser);
                }
            }
            GetComponent<Ennemy>().SpawnCoins(new Vector3(-transform.position.x, -1));
            // Spins and falls until the boss is below the y of m_MapBorder[2], while the floor
            // moves up at the same speed.
            while (transform.position.y > GameData.INSTANCE.m_MapBorder[2].position.y)
            {
                transform.Rotate(new Vector3(0, 0, m_DeadRotateSpeed * CustomDelta.INSTANCE.GetDeltaTime()));
                transform.position +=new Vector3(0, -m_FallSpeed * CustomDelta.INSTANCE.GetDeltaTime(),0);
                m_Floor.transform.position += new Vector3(0, m_FallSpeed * CustomDelta.INSTANCE.GetDeltaTime(), 0);

                yield return new WaitForEndOfFrame();
            }
            EnnemyManager.INSTANCE.NotifyBossFinished(true);
            // Destroying the parent also removes this object and all its siblings.
            Destroy(transform.parent.gameObject);
        }
       
    }

    public void SetHit()
    {
        // The shake plays even for hits after death. Only the rest of the method is skipped.
        CameraShake.INSTANCE.BigShake();
        if(m_IsDead)
        {
            return;
        }

        // Each hit removes exactly one HP whatever the weapon, clamps the result at zero and
        // copies it into Ennemy.
        m_CurHp--;

        if(m_CurHp < 0)
        {
            m_CurHp = 0;
        }

        GetComponent<Ennemy>().m_CurrentHP = m_CurHp;

        if (m_CurHp <= 0)
        {
            StartCoroutine(Die());
            return;
        }

        // Freezing the animator and pausing patrol holds the pose for m_StunTime. A hit during
        // Shooting replaces that state, so EndCurState later takes the Damaged branch and no
        // barrel is thrown for that attack.
        GetComponent<Animator>().speed = 0;
        m_CurStunTime = m_StunTime;
        GetComponent<PatrolBetweenTwoPoints>().SetPaused(true);
        m_HeadStun.SetActive(true);
        m_State = DonkeyState.Damaged;
        m_CurBareelBeforeSpawn--;
        if(m_CurBareelBeforeSpawn <= 0)
        {
            m_CurBareelBeforeSpawn = m_BareelCountToSpawnLaser;
            SpawnLaser();
        }

        // Shortens the interval while it is at least 1.1 steps. With 5 and 0.3 it goes 5, 4.7, 4.4
        // and so on, and it stops once the value falls under 0.33.
        if (m_TimeBetweenShots >= m_SpeedUpShot * 1.1f)
        {
            m_TimeBetweenShots -= m_SpeedUpShot;
            GetComponent<PatrolBetweenTwoPoints>().AddSpeed(m_SpeedUpPatrol);
        }
    }

    public void EndCurState()
    {
        // Only Shooting and Damaged are handled. In any other state the call does nothing.
        switch (m_State)
        {
            case DonkeyState.Shooting:
                GetComponent<Animator>().Play("space_monkey_");
                GameObject go = Instantiate(m_bareel);
                go.transform.position = m_BareelStartPos.position;
                GetComponent<PatrolBetweenTwoPoints>().SetPaused(false);
                m_State = DonkeyState.Patroling;
                break;
            case DonkeyState.Damaged:         
                GetComponent<Animator>().Play("space_monkey_");
                GetComponent<PatrolBetweenTwoPoints>().SetPaused(false);

                m_State = DonkeyState.Patroling;
                break;
        }
    }

    private void SpawnLaser()
    {
        // Once every slot has been used, further calls only advance the counter.
        if (m_NextLaserToActivate >= m_Lasers.Length)
        {
            m_NextLaserToActivate++;
            return;
        }

        // The inactive laser appears at the boss and receives the target slot's transform through
        // LerpToPos.Init.
        GameObject go = Instantiate(m_NotActivatedLaser);
        go.transform.position = transform.position;
        go.GetComponent<LerpToPos>().Init(m_Lasers[m_NextLaserToActivate].transform);
        m_NextLaserToActivate++;

    }
}
