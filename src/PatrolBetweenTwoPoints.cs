/*
 * Moves the object through m_Waypoints, at m_GoToFirstPointSpeed until the first waypoint is
 * reached and at m_Speed after that. Arrival at a point may start a pause of m_StopTime seconds,
 * during which m_ShootWhenStoppedAtPoint picks the weapon set fired each frame;
 * m_ShootBetweenPoints does the same while travelling. Passes repeat m_LoopCount times before the
 * object heads to m_ExitPoint, where it is destroyed. Init must run before Update moves anything,
 * either from Start through m_AutoInit or from a caller.
 */
using UnityEngine;

public class PatrolBetweenTwoPoints : MonoBehaviour
{

    [SerializeField]
    public Transform[] m_Waypoints;
    [SerializeField]
    public float m_Speed = 2f;
    [SerializeField]
    public float m_GoToFirstPointSpeed = 10;
    [SerializeField]
    public float[] m_StopTime;
    [SerializeField]
    public int[] m_ShootWhenStoppedAtPoint;
    [SerializeField]
    public int[] m_ShootBetweenPoints;
    [SerializeField]
    public bool m_DestroyOnLastWayPoint;
    /// <summary>
    /// Number of full passes: with 2, the first wrap drops it to 1 and the second to 0, which sends
    /// the object to m_ExitPoint. Negative values are never decremented, so the path loops forever.
    /// </summary>
    [SerializeField]
    public int m_LoopCount = -1;
    [SerializeField]
    public Transform m_ExitPoint;
    [SerializeField]
    public Transform m_EnterPoint;




    public bool m_DestroyItemOnReachLastWP;
    public bool m_WayEnded = false;
    public float m_CurStopTime;
    public Transform m_CurrentTarget;

    public int m_CurrentTargetIndex = 0;
    public Vector3 m_Dir;
    public float m_PreviousDist;
    public bool m_Paused = false;

    public int m_WayCount = 0;
    public bool m_Stopped = false;

    public Ennemy m_Ennemy;
    /// <summary>
    /// Index of the waypoint last reached; it selects the entries of the stop-time array and of
    /// both shoot arrays.
    /// </summary>
    public int m_CurIndex;

    public bool m_AutoInit = true;

    public bool m_Started = false;


    // Use this for initialization
    void Start()
    {
        m_Ennemy = GetComponent<Ennemy>();
        if (m_AutoInit)
        {
            Init();
        }
    }

    /// <summary>
    /// Aims m_Dir at the target and records the starting distance that Update uses to detect
    /// arrival. With SetPoint false, the target already set, such as the exit point, is kept.
    /// </summary>
    public void Init(bool SetPoint = true)
    {
        m_Started = true;
        if (SetPoint)
        {
            m_CurrentTarget = m_Waypoints[m_CurrentTargetIndex];
        }
        m_Dir = m_CurrentTarget.position - transform.position;
        m_Dir.Normalize();
        m_PreviousDist = Vector3.Distance(transform.position, m_CurrentTarget.transform.position);
    }

    /// <summary>
    /// Copies the settings and state of another patrol, then moves to m_EnterPoint. The copied
    /// m_Ennemy is replaced by this object's own, and Init re-reads the target from m_Waypoints at
    /// the copied index.
    /// </summary>
    public void TrueInit(PatrolBetweenTwoPoints pat)
    {
        m_Waypoints = pat.m_Waypoints;
        m_StopTime = pat.m_StopTime;
        m_ShootWhenStoppedAtPoint = pat.m_ShootWhenStoppedAtPoint;
        m_ShootBetweenPoints = pat.m_ShootBetweenPoints;
        m_Speed = pat.m_Speed;
        m_GoToFirstPointSpeed = pat.m_GoToFirstPointSpeed;
        m_DestroyOnLastWayPoint = pat.m_DestroyOnLastWayPoint;
        m_LoopCount = pat.m_LoopCount;
        m_ExitPoint = pat.m_ExitPoint;
        m_EnterPoint = pat.m_EnterPoint;
        m_DestroyItemOnReachLastWP = pat.m_DestroyItemOnReachLastWP;
        m_WayEnded = pat.m_WayEnded;
        m_CurStopTime = pat.m_CurStopTime;
        m_CurrentTarget = pat.m_CurrentTarget;
        m_CurrentTargetIndex = pat.m_CurrentTargetIndex;
        m_Dir = pat.m_Dir;
        m_PreviousDist = pat.m_PreviousDist;
        m_Paused = pat.m_Paused;
        m_WayCount = pat.m_WayCount;
        m_AutoInit = pat.m_AutoInit;
        m_Stopped = pat.m_Stopped;
        m_Ennemy = pat.m_Ennemy;
        m_CurIndex = pat.m_CurIndex;
        m_Started = pat.m_Started;
        transform.position = m_EnterPoint.position;
        m_Ennemy = GetComponent<Ennemy>();
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_Started)
        {
            return;
        }
        if (m_Paused)
        {
            return;
        }
        if (m_Stopped)
        {
            if (m_CurIndex < m_StopTime.Length)
            {
                m_CurStopTime -= CustomDelta.INSTANCE.GetDeltaTime();
                if (m_CurStopTime <= 0)
                {
                    m_Stopped = false;
                }
                if (m_ShootWhenStoppedAtPoint != null)
                {
                    if (m_CurIndex < m_ShootWhenStoppedAtPoint.Length)
                    {
                        if (m_ShootWhenStoppedAtPoint[m_CurIndex] >= 0)
                        {
                            m_Ennemy.ShootWeaponSet(m_ShootWhenStoppedAtPoint[m_CurIndex]);
                        }
                    }
                }
            }
            return;
        }
        if (m_ShootBetweenPoints != null)
        {
            if (m_CurIndex < m_ShootBetweenPoints.Length)
            {
                if (m_ShootBetweenPoints[m_CurIndex] >= 0)
                {
                    m_Ennemy.ShootWeaponSet(m_ShootBetweenPoints[m_CurIndex]);
                }
            }
        }
        if (m_WayCount == 0)
        {
            transform.position += m_Dir * m_GoToFirstPointSpeed * CustomDelta.INSTANCE.GetDeltaTime();
        }
        else
        {
            transform.position += m_Dir * m_Speed * CustomDelta.INSTANCE.GetDeltaTime();
        }
        // Arrival is when the distance grows or falls under .01. Example: 0.3 away at 0.5 per
        // frame gives 0.2, then 0.3 on the next frame, which is larger, so the object is snapped
        // onto the target.
        float cur = Vector3.Distance(m_CurrentTarget.transform.position, transform.position);
        if (cur > m_PreviousDist || cur < .01f)
        {
            transform.position = m_CurrentTarget.transform.position;
            GoToNextStep();
            cur = Vector3.Distance(m_CurrentTarget.transform.position, transform.position);
        }
        m_PreviousDist = cur;
    }


    void GoToNextStep()
    {
        // Reaching the exit point destroys the object, and nothing else is done.
        if (m_CurrentTarget == m_ExitPoint)
        {
            Destroy(gameObject);
            return;
        }
        if (m_StopTime != null)
        {
            if (m_CurrentTargetIndex < m_StopTime.Length)
            {
                if (m_StopTime[m_CurrentTargetIndex] > 0)
                {
                    m_Stopped = true;
                    m_CurStopTime = m_StopTime[m_CurrentTargetIndex];
                }
            }
        }

        m_CurIndex = m_CurrentTargetIndex;

        m_WayCount++;
        // Choose the next destination point to move towards.
        m_CurrentTargetIndex++;
        // Wrapping past the last waypoint restarts at index 0. Destroy only takes effect at the
        // end of the frame, so the rest of this method still runs.
        if (m_CurrentTargetIndex >= m_Waypoints.Length)
        {
            if (m_DestroyItemOnReachLastWP)
            {
                Destroy(gameObject);
            }
            if (m_DestroyOnLastWayPoint)
            {
                m_WayEnded = true;
            }
            m_CurrentTargetIndex = 0;
            if (m_LoopCount > 0)
            {
                m_LoopCount--;
            }

        }
        // Once m_WayEnded is set, the target is no longer changed here.
        if (!m_WayEnded)
        {
            if (m_LoopCount == 0)
            {
                m_CurrentTarget = m_ExitPoint;
                Init(false);
            }
            else
            {
                m_CurrentTarget = m_Waypoints[m_CurrentTargetIndex];
                Init();
            }
        }

    }

    public void SetPaused(bool paused)
    {
        m_Paused = paused;
    }
    public void SetSpeed(float Speed)
    {
        m_Speed = Speed;
    }

    public void AddSpeed(float Speed)
    {
        m_Speed += Speed;
    }

}
