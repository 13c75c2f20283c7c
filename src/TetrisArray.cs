/*
 * Builds a width by height grid of blocks at Start and lowers it each frame through CustomDelta.
 * When its y reaches m_MinY minus the broken line count, it reports failure to EnnemyManager,
 * makes the remaining blocks disappear and destroys its parent after 2 s. Each frame, rows that
 * become breakable raise m_LineBreakedCount, which lowers that floor by one unit per line.
 * Breaking every row reports success instead. Blocks call CanFall, BlockUnderCount and
 * GetTargetPosY, which walk columns in the row-major array.
 */
using UnityEngine;
using System.Collections;

public class TetrisArray : MonoBehaviour {
    [SerializeField]
    Vector2 m_ArraySize = new Vector2(6, 3);

    /// <summary>
    /// Must hold at least width times height entries; the default 18 matches 6 by 3.
    /// </summary>
    [SerializeField]
    GameObject[] m_TetrisArray = new GameObject[18];


    public static TetrisArray INSTANCE;

    [SerializeField]
    GameObject m_TetrisBlockBase;


    [SerializeField]
    Transform[] m_DownPosY;

    public float m_Speed = 0.5f;
    public float m_MinY = 0;

    public int m_LineBreakedCount = 0;

    bool m_Dead;

    // Use this for initialization
	void Start () {
        INSTANCE = this;

        int ElementIndex = 0;
        for (int i = 0; i < m_ArraySize.y; i++)
        {
            for (int j = 0; j < m_ArraySize.x; j++)
            {
                // Row-major index: j 2, i 1 with width 6 gives 8. Each block sits one unit right
                // and up per step from this transform.
                ElementIndex = j + i * (int)m_ArraySize.x;
                m_TetrisArray[ElementIndex] = GameObject.Instantiate(m_TetrisBlockBase);

                Vector2 ElementPosition = transform.position;
                ElementPosition.x += j;
                ElementPosition.y += i;

                m_TetrisArray[ElementIndex].transform.position = ElementPosition;
                m_TetrisArray[ElementIndex].GetComponent<TetrisBlock>().SetIndex(ElementIndex);

                m_TetrisArray[ElementIndex].transform.SetParent(transform);
            }
        }
	}

   IEnumerator DestroyAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        Destroy(transform.parent.gameObject);

    }

    // Update is called once per frame
    void Update () {
        if(m_Dead)
        {
            return;
        }

        int ElementIndex = 0;
        TetrisBlock block;

        // Floor drops one unit per broken line; e.g. m_MinY 0 with two lines broken stops at -2.
        if (transform.position.y > m_MinY- m_LineBreakedCount)
        {
            transform.position += new Vector3(0, -CustomDelta.INSTANCE.GetDeltaTime() * m_Speed, 0);           
        }
        else
        {
            if(EnnemyManager.INSTANCE != null)
            {
                EnnemyManager.INSTANCE.NotifyBossFinished(false);
            }
            StartCoroutine(DestroyAfterDelay(2));

            // Set here so later frames skip everything and the destroy coroutine starts once.
            m_Dead = true;

            // Starts at m_LineBreakedCount so only unbroken rows disappear here, with the true
            // flag.
            for (int i = m_LineBreakedCount; i < m_ArraySize.y; i++)
            {
                for (int j = 0; j < m_ArraySize.x; j++)
                {
                    ElementIndex = j + i * (int)m_ArraySize.x;
                    block = m_TetrisArray[ElementIndex].GetComponent<TetrisBlock>();
                    block.Disapear(true);
                }
            }
        }

        if (m_Dead)
            return;

        for (int i = m_LineBreakedCount; i < m_ArraySize.y; i++ )
        {
            if(GetLineBreakable(i))
            {
                m_LineBreakedCount++;

                // On the last row the grid dies, but this row still disappears below with the
                // false flag.
                if(m_LineBreakedCount >= m_ArraySize.y)
                {
                    m_Dead = true;
                    StartCoroutine(DestroyAfterDelay(2));

                    if (EnnemyManager.INSTANCE != null)
                    {
                        EnnemyManager.INSTANCE.NotifyBossFinished(true);
                    }
                }
                for (int j = 0; j < m_ArraySize.x; j++)
                {
                    ElementIndex = j + i * (int)m_ArraySize.x;
                    block = m_TetrisArray[ElementIndex].GetComponent<TetrisBlock>();
                    block.Disapear(false);
                }
            }
        }

	}

    /// <summary>
    /// A line is breakable only when every block in it is shot dead and Down. A missing TetrisBlock
    /// component counts as Down.
    /// </summary>
    public bool GetLineBreakable ( int LineIndex )
    {
        int ElementIndex = 0;
        TetrisBlock block;
        bool Breakable = true;

        int CountDown =0;

        for (int i = 0; i < m_ArraySize.x; i++)
        {
            ElementIndex = i + LineIndex * (int)m_ArraySize.x;

            block = m_TetrisArray[ElementIndex].GetComponent<TetrisBlock>();
            // A Down block with HP still above 0 keeps the row intact, and a present block needs
            // an Ennemy component.
            if(block != null && (block.GetState() != TetrisBlockState.Down || block.GetComponent<Ennemy>().m_CurrentHP > 0))
                Breakable = false;
            else
                CountDown++;
        }
      
        return Breakable;
    }

    public bool CanFall ( int Index )
    {
        int CurIndex = Index;
        // Walks down the column one row at a time; e.g. index 14 with width 6 checks 8, then 2.
        while (CurIndex - m_ArraySize.x >= 0)
        {
            CurIndex -= (int)m_ArraySize.x;
            if (m_TetrisArray[CurIndex].GetComponent<TetrisBlock>().GetState() == TetrisBlockState.Falling ||
                m_TetrisArray[CurIndex].GetComponent<TetrisBlock>().GetState() == TetrisBlockState.WaitForFalling)
                return false;
        }
        return true;
    }

    public int BlockUnderCount(int Index)
    {
        int CurIndex = Index;
        int Count = 0;
        while (CurIndex - m_ArraySize.x >= 0)
        {
            CurIndex -= (int)m_ArraySize.x;
            // Counts blocks below that are Falling, Down or Disapearing; e.g. index 14 with both
            // cells below Down gives 2.
            if (m_TetrisArray[CurIndex].GetComponent<TetrisBlock>().GetState() == TetrisBlockState.Falling || 
                m_TetrisArray[CurIndex].GetComponent<TetrisBlock>().GetState() == TetrisBlockState.Down ||
                m_TetrisArray[CurIndex].GetComponent<TetrisBlock>().GetState() == TetrisBlockState.Disapearing)
                Count++;
        }

        return Count;
    }

    public float GetTargetPosY(int Index)
    {
        int countUnder = BlockUnderCount(Index);

        // The count indexes m_DownPosY, which therefore needs an entry for every possible count up
        // to height minus 1; a null entry yields 0.
        if (m_DownPosY[countUnder] != null)
        {
            return m_DownPosY[BlockUnderCount(Index)].position.y;
        }

        return 0;
    }

}
