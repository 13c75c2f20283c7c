/*
 * Wraps one segment of the snake boss. Init sets up its missile either as a self-steering head or
 * as a follower aimed at the part ahead. Update removes the segment once its enemy component
 * reports death, and tells the owning snake.
 */
using UnityEngine;

public class CSnakePart : MonoBehaviour
{
    public CSnakePart m_FatherPart;
    public Bullet m_Bullet;
    public BulletMissile m_Missile;
    public Hitbox m_HitBox;
    public AutocamUpdate m_AutoCamUpdate;
    public Ennemy m_EnnemyComp;
    public bool m_IsHead = false;
    public int m_Index;

    CSnake m_Snake;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_EnnemyComp.GetJustDied())
        {
            m_EnnemyComp.Explode();
            // The snake is told before Destroy, so it can clear this slot and promote the next
            // part to head.
            m_Snake.SetPartDied(m_Index);
            Destroy(gameObject);
        }
    }

    public void SetTurnSpeed(float Speed)
    {
        m_Missile.SetTurnSpeed(Speed);
    }

    public void Init(CSnakePart Father, CSnake Snake,int Index,int Size)
    {
        m_Snake = Snake;
        m_Index = Index;
        if (Father == null) // No father -> head
        {
            Debug.Log("Size : " + Size);
            
            m_Missile.SetAutoTarget(true);
            m_Missile.SetInstantOrient(false);
            m_Missile.m_ManageMove = false;
            m_Bullet.SetSpeed(Snake.m_Speed);

            m_IsHead = true; 
        }
        else       // Regular hitbox
        {
            m_FatherPart = Father;

            m_Missile.SetAutoTarget(false);
            m_Missile.SetInstantOrient(true);
            m_Missile.SetTarget(m_FatherPart.m_Missile.gameObject.transform);
            m_Missile.m_ManageMove = true;

            // Followers get the snake speed through the missile's managed move while their bullet
            // speed is zeroed. A head does the reverse.
            m_Missile.m_ManagedSpeed = Snake.m_Speed;
            m_Bullet.SetSpeed(0.0f);
            m_IsHead = false;
        }
    }
}
