/*
 * Registers itself with EnnemyManager as an item that blocks player bullets, and removes itself on
 * destroy. Collide reports whether a position falls within a horizontal band around this object's
 * current height.
 */
using UnityEngine;

public class BlockBulletsVertical : MonoBehaviour
{
    bool m_StopPlayerBullets = true;
    bool m_StopEnnemyBullets;
    Vector2 m_ThisPos;
    float m_Size = 0.5f;

    // Use this for initialization
    void Start ()
    {
        m_ThisPos = new Vector2(transform.position.x, transform.position.y);
        if(m_StopPlayerBullets)
        {
            EnnemyManager.INSTANCE.m_BlockBulletFriendlyItems.Add(this);
        }
    }

    void OnDestroy()
    {
        if (m_StopPlayerBullets)
        {
            EnnemyManager.INSTANCE.m_BlockBulletFriendlyItems.Remove(this);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // The position is cached each frame so that Collide sees where the object is now.
        m_ThisPos = new Vector2(transform.position.x, transform.position.y);
    }
    public bool Collide(Vector2 Pos)
    {
        // X is ignored. For example, with y = 2 and m_Size 0.5, any Pos.y from 1.5 to 2.5
        // inclusive blocks.
        if((Pos.y >= m_ThisPos.y-m_Size) && (Pos.y <= m_ThisPos.y + m_Size))
        {
            return true;
        }
        return false;
    }
}
