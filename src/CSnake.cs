/*
 * Builds a boss out of a chain of spawned parts that each follow the part ahead, and counts those
 * parts as enemy hit points. Parts are stored by index, and a null slot splits the chain. When a
 * part dies, the part behind it becomes the head of its own train. Each head's turn speed drops as
 * its train grows, and the boss ends once every part has died.
 */
using UnityEngine;

public class CSnake : MonoBehaviour
{
    public GameObject m_SnakePartRef;
    /// <summary>
    /// The array length sets both the number of parts and the boss's HP. Start fills every slot.
    /// </summary>
    public CSnakePart[] m_SnakeParts = new CSnakePart[40];
    Ennemy m_EnnemyComp;

    public float m_Speed = 5.0f;
    public float m_MinTurnSpeed = 400.0f;
    public float m_MaxTurnSpeed = 700.0f;

    int m_PartAliveCount = 1;

    public void SetAllTurnSpeedBySize()
    {
        for (int Iter = 0; Iter < m_SnakeParts.Length; Iter++)
        {
            if ((m_SnakeParts[Iter] != null) && (m_SnakeParts[Iter].m_IsHead))
            {
                m_SnakeParts[Iter].SetTurnSpeed(GetTurnSpeedBySize(GetSnakeTrainLength(Iter)));
            }
        }
    }
    public float GetTurnSpeedBySize(int Size)
    {
        // Turn speed is linear in train size: size 0 gives the max and the full length gives the
        // min. For example, with 40 slots and 20 parts: 400 + 300 * 0.5 = 550.
        return m_MinTurnSpeed + (m_MaxTurnSpeed - m_MinTurnSpeed) * (1.0f - (float)Size / (float)m_SnakeParts.Length);
    }

    // Use this for initialization
    void Start()
    {
        m_EnnemyComp = GetComponent<Ennemy>();
        m_EnnemyComp.m_MaxHP = m_SnakeParts.Length;
        m_EnnemyComp.m_CurrentHP = m_SnakeParts.Length;
        for (int Iter = 0; Iter < m_SnakeParts.Length;Iter++)
        {
            GameObject NewPart = Instantiate(m_SnakePartRef);
            m_SnakeParts[Iter] = NewPart.GetComponent<CSnakePart>();
            if (Iter > 0)
            { 
                // Each later part follows the part spawned just before it.
                m_SnakeParts[Iter].Init(m_SnakeParts[Iter-1], this, Iter,0);
            }   
            else
            {
                m_SnakeParts[Iter].Init(null, this, Iter, m_SnakeParts.Length);
            }   
        }
        m_PartAliveCount = m_SnakeParts.Length;
        SetAllTurnSpeedBySize();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public int GetSnakeTrainLength(int HeadIndex)
    {
        int Count = 0;
        // Counts consecutive parts from HeadIndex up to the first empty slot.
        for (int Iter = HeadIndex; Iter < m_SnakeParts.Length; Iter++)
        {
            if (m_SnakeParts[Iter] != null)
            {
                Count++;
            }
            else
            {
                return Count;
            }
        }
        return Count;
    }

    public void SetPartDied(int Index)
    {
        m_PartAliveCount--;
        // Each dead part removes one HP, matching the one HP per part set in Start.
        m_EnnemyComp.SetHit(1);
        m_SnakeParts[Index] = null;
        if (m_PartAliveCount <= 0)
        {
            EnnemyManager.INSTANCE.NotifyBossFinished(true);
            Destroy(gameObject);
        }
        else
        {
            // When a part dies, the part behind it is reinitialised as the head of a new train.
            if (Index < m_SnakeParts.Length - 1)
            {
                if (m_SnakeParts[Index + 1] != null)
                {
                    m_SnakeParts[Index + 1].Init(null, this, Index + 1, GetSnakeTrainLength(Index + 1));
                }
            }
            SetAllTurnSpeedBySize();
        }
    }
}
