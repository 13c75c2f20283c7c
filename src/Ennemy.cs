/*
 * Tracks an enemy's hit points, hit feedback, hitbox collisions and a one-time death signal, and
 * keeps it in EnnemyManager's list from Start until OnDestroy. Start scales max HP by the
 * manager's multiplier. SetHit lowers HP and either swaps the sprite or tints the renderer, and
 * Update counts that feedback down and then restores it. A caller polls GetJustDied, and the first
 * call after HP reaches zero shakes the camera, drops coins and may stop collisions.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ennemy : MonoBehaviour
{
    [SerializeField] public int m_MaxHP = 10;
    [SerializeField] public float m_CurrentHP;

    [SerializeField] float m_TimeStaySpriteHit = 0.1f;
    [SerializeField] private GameObject m_ExplosionSprite;
    [SerializeField] Sprite m_NormalSprite, m_HitSprite;
    Color m_BlinkColor = new Color(1, 1, 1, 1);

    public bool m_BlinkHitWithColor = false;
    Color m_BaseColor;

    public bool m_ShakeOnJustDead = true;
    public int m_CoinsAmount = 10;
    public float m_CoinsEparpillement = 1;
    float m_CurTimeStaySpriteHit;
    public bool m_ChangeSpriteOnHit = true;

    /// <summary>
    /// Latch that makes GetJustDied report the death only once, until reset clears it.
    /// </summary>
    bool m_WeKnowHeIsDead = false;

    public bool m_Vulnerable = true;

    /// <summary>
    /// Cap applied after scaling. A value of zero or below means there is no cap.
    /// </summary>
    public int m_MaxHPWithRatio = -1;

    [SerializeField] SpriteRenderer m_Renderer;
    public Transform m_RotationSpriteExp;
    public float m_Radius = 1;

    public Vector2 m_CurPos;

    [SerializeField] public WeaponSet[] m_WeaponsSets;

    public Hitbox[] m_HitBoxes;

    /// <summary>
    /// While this is set, Collide always reports false.
    /// </summary>
    bool m_Dead = false;
    public bool m_StillBlockWhenDead = false;

    public float m_TimeSpawned;

    /// <summary>
    /// Returns true as soon as any one of this enemy's hitboxes overlaps Box.
    /// </summary>
    public bool Collide(Hitbox Box)
    {
        if (m_Dead)
        {
            return false;
        }
        foreach (Hitbox hitBox in m_HitBoxes)
        {
            if (hitBox.Collide(Box))
            {
                return true;
            }
        }
        return false;
    }

    public void ShootWeaponSet(int index)
    {
        if (m_WeaponsSets != null)
        {
            // A null array or an out-of-range index is ignored without any error.
            if (index >= 0 && index < m_WeaponsSets.Length)
            {
                m_WeaponsSets[index].Shooting();
            }
        }


    }

    public void Explode()
    {
        GameObject go = Instantiate(m_ExplosionSprite);
        go.transform.position = transform.position;
        if (m_RotationSpriteExp)
        {
            go.transform.rotation = m_RotationSpriteExp.rotation;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        EnnemyManager.INSTANCE.m_EnnemyList.Add(this);
        // The bonus is truncated: 10 HP with a multiplier of 0.25 gives 10 + 2 = 12, and 0.5 gives
        // 15. The result is then capped by m_MaxHPWithRatio when that is positive.
        m_MaxHP   = m_MaxHP + (int)(m_MaxHP * EnnemyManager.INSTANCE.GetEnnemyLifeMultiplicator());
        if (m_MaxHPWithRatio > 0 && m_MaxHP > m_MaxHPWithRatio)
        {
            m_MaxHP = m_MaxHPWithRatio;
        }
        m_CurrentHP = m_MaxHP;
        m_CurTimeStaySpriteHit = m_TimeStaySpriteHit;
    }



    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only layer 8 objects that carry a PlayerHitBox are hurt by touching the enemy.
        if (other.gameObject.layer == 8)
        {
            PlayerHitBox player = other.GetComponent<PlayerHitBox>();
            if (player != null)
            {
                player.SetHit();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_TimeSpawned += CustomDelta.INSTANCE.GetDeltaTime();
        m_CurPos = transform.position;
        // Sprite feedback. The timer runs only while the renderer still shows m_HitSprite, and
        // then the normal sprite comes back.
        if (m_ChangeSpriteOnHit && !m_BlinkHitWithColor && m_HitSprite != null && m_Renderer.sprite == m_HitSprite)
        {
            m_CurTimeStaySpriteHit -= CustomDelta.INSTANCE.GetDeltaTime();

            if (m_CurTimeStaySpriteHit <= 0)
            {
                m_Renderer.sprite = m_NormalSprite;
            }
        }else if (m_ChangeSpriteOnHit && m_BlinkHitWithColor &&  m_Renderer.color == m_BlinkColor)
        {
            // Colour feedback. The timer runs while the renderer colour equals the opaque white
            // blink colour, and then the colour given to SetBlinkWithColor comes back.
            m_CurTimeStaySpriteHit -= CustomDelta.INSTANCE.GetDeltaTime();

            if (m_CurTimeStaySpriteHit <= 0)
            {
                m_Renderer.color = m_BaseColor;
            }
        }
    }

    public void SetBlinkWithColor(Color BaseColor)
    {
        // Switches hit feedback from swapping sprites to tinting. BaseColor is the colour that
        // Update restores afterwards.
        m_BaseColor = BaseColor;
        m_BlinkHitWithColor = true;
    }


    public void SetHit(int damages)
    {
        // An invulnerable enemy takes no damage and shows no feedback.
        if(!m_Vulnerable)
        {
            return;
        }
        m_CurrentHP -= damages;
        if (m_CurrentHP < 0)
            m_CurrentHP = 0;
        if (!m_BlinkHitWithColor && m_ChangeSpriteOnHit && m_HitSprite != null)
        {
            m_Renderer.sprite = m_HitSprite;
        }else if (m_BlinkHitWithColor && m_ChangeSpriteOnHit )
        {
            m_Renderer.color = m_BlinkColor;
        }
        
        // Each hit restarts the feedback timer, so rapid hits keep the hit look showing.
        m_CurTimeStaySpriteHit = m_TimeStaySpriteHit;
    }

    public bool GetJustDied()
    {
        if(m_WeKnowHeIsDead)
        {
            return false;
        }
        if (m_CurrentHP <= 0)
        {
            if (m_ShakeOnJustDead)
            {
                CameraShake.INSTANCE.SmallShake();
            }
            // With m_StillBlockWhenDead set, the dead enemy keeps colliding.
            if(!m_StillBlockWhenDead)
            {
                m_Dead = true;
            }

            SpawnCoins();
            m_WeKnowHeIsDead = true;
            return true;
        }       
        return false;
    }

    public void SpawnCoins(Vector3 decal = new Vector3())
    {
        // Each coin starts from the current position with decal plus its own random x and y
        // offsets within ±m_CoinsEparpillement.
        for(int i = 0; i < m_CoinsAmount; i ++)
        {
            CoinsPool.INSTANCE.SpawnCoin(transform.position, decal + new Vector3(Random.Range(-m_CoinsEparpillement, m_CoinsEparpillement), Random.Range(-m_CoinsEparpillement, m_CoinsEparpillement), 0));
        }
    }

    private void OnDestroy()
    {
        // Keeps destroyed enemies out of the manager's list.
        EnnemyManager.INSTANCE.m_EnnemyList.Remove(this);
    }

    public void SetSprite(Sprite sprite)
    {
        m_Renderer.sprite = sprite;
    }

    public void SetSpriteClassic()
    {
        m_Renderer.sprite = m_NormalSprite;
    }

    /// <summary>
    /// Brings the enemy back to full HP, alive and colliding again.
    /// </summary>
    public void reset()
    {
        m_CurrentHP = m_MaxHP;
        m_WeKnowHeIsDead = false;
        m_Dead = false;
        m_Renderer.sprite = m_NormalSprite;
        m_CurTimeStaySpriteHit = m_TimeStaySpriteHit;
    }
}
