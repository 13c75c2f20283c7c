/*
 * Counts down a mine's fuse using the game's custom delta time and blinks its sprite during the
 * last seconds. When the fuse runs out, it spawns the explosion effect, fires the explosion weapon
 * and destroys itself. If the sibling Ennemy reports that it just died, the death effect and death
 * weapon are used instead. The fuse only runs while the enemy is alive.
 */
using UnityEngine;

public class EnnemyMine : MonoBehaviour {
	public Weapon m_DeathWeapon;
	public Weapon m_ExplosionWeapon;

	public GameObject m_DeathAnim;
	public GameObject m_ExplosionAnim;

	public float m_TimeBeforeExplosion = 6f;
	public float m_TimeMineAvertExplode = 2f;

	public Sprite m_SpriteBlink;
	public float m_BlinkExplodeDelay = 0.15f;
	bool m_SpriteBlinkOn=false;
	float m_CurDelayBeforeBlink = 0f;

	Ennemy m_Ennemy;

	void Start()
	{
		m_Ennemy = GetComponent<Ennemy>();
		m_CurDelayBeforeBlink = m_BlinkExplodeDelay;
	}

	// Update is called once per frame
	void Update () {
		if(!m_Ennemy.GetJustDied())
		{
			m_TimeBeforeExplosion -= CustomDelta.INSTANCE.GetDeltaTime();
			// With the defaults of 6 and 2, blinking starts after 4 s, and the sprite swaps every
			// 0.15 s until the fuse reaches zero.
			if(m_TimeBeforeExplosion <= m_TimeMineAvertExplode)
			{
				m_CurDelayBeforeBlink -= CustomDelta.INSTANCE.GetDeltaTime();
				if(m_CurDelayBeforeBlink <=0f)
				{
					m_CurDelayBeforeBlink = m_BlinkExplodeDelay;
					if(!m_SpriteBlinkOn)
					{
						m_Ennemy.SetSprite(m_SpriteBlink);
					}
					else
					{
						m_Ennemy.SetSpriteClassic();
					}

					m_SpriteBlinkOn = !m_SpriteBlinkOn;
				}

			}

			if(m_TimeBeforeExplosion <= 0f)
			{
				GameObject deathAnim = Instantiate(m_ExplosionAnim);
				deathAnim.transform.position = transform.position;
				
				m_ExplosionWeapon.Shoot();
				Destroy(gameObject);
			}
		}
		else
		{				
			GameObject deathAnim = Instantiate(m_DeathAnim);
			deathAnim.transform.position = transform.position;

			m_DeathWeapon.Shoot();
			Destroy(gameObject);
		}
	}
}
