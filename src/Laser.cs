/*
 * Beam weapon that, while Shooting is called each frame, raycasts along StartVector.up and sizes a
 * trigger box and end sprite to the first hit or to MaxLenght. Damage is gated by a timer: every
 * 1/DamageStep seconds a tick arms m_ApplyDamage, the raycast target takes full Damage, and
 * contacts reported to OnTriggerStay2D are queued. FixedUpdate then hits each queued enemy with
 * damage that falls off by distance rank. Once StopShoot clears the firing flag, Update hides the
 * collider and sprites.
 */
using UnityEngine;
using System.Collections.Generic;


public class Laser : GearWeap {
	[SerializeField]
	private float DamageStep;
	
	[SerializeField]
	private int Damage;
	[SerializeField]
	private float MaxLenght;
	private float CurrentLenght;
	
	[SerializeField]
	private float Width;
	[SerializeField]
	private Transform StartVector;

	[SerializeField]
	private bool UseMaxLenght;

	[SerializeField]
	private bool m_ContinuousLaserDamages;

	RaycastHit2D RaycastResult;
	public BoxCollider2D BoxCollision;
	public LayerMask m_LayerMask;
	double m_lastDamage;
	bool m_ApplyDamage = false;

	[SerializeField]GameObject m_Sprite;
	[SerializeField]
	GameObject m_SpriteBegining;
	[SerializeField]
	GameObject m_SpriteEnd;

	bool m_NextFrameCantHit = false;

	private List<Ennemy> m_Collide= new List<Ennemy>();

	// Use this for initialization
	void Start () {
		if (StartVector == null) {
			StartVector = transform;		
		}
        BoxCollision.transform.up = StartVector.up; 
        BoxCollision.size = new Vector2(Width,1);
		if(m_Sprite!=null)
		{
			m_Sprite.transform.localScale = new Vector2 (Width*2, 1);
		}
	}

	// Update is called once per frame
	void Update () {
		if(m_AutoFire)
		{
			Shooting();
		}	
		if(!m_Firing)
		{
			BoxCollision.gameObject.SetActive(false);
			if(m_SpriteBegining)
			{
				m_SpriteBegining.SetActive(false);			
			}
			if(m_SpriteEnd)
			{
				m_SpriteEnd.SetActive(false);
			}
		}
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
	}
	
	public void OnTriggerStay2D(Collider2D other)
	{
		// Unless damage is continuous, contacts are only collected on frames where a damage tick
		// is armed.
		if(!m_ContinuousLaserDamages && !m_ApplyDamage)
		{
			return;
		}

		if (other.gameObject.layer == 9)
		{
			Ennemy ennemy = other.GetComponent<Ennemy>();
			if (ennemy != null)
			{
				m_Collide.Add(ennemy);
			}
		}

		if (other.gameObject.layer == 8)
		{
			PlayerHitBox player = other.GetComponent<PlayerHitBox> ();
			if (player != null) {
				player.SetHit();		
			}
		}

		// This flag tells the next Shooting call to disarm m_ApplyDamage, which ends trigger
		// damage for the current tick.
		m_NextFrameCantHit = true;
	}

	void FixedUpdate () {

		if(m_Collide.Count>0)
		{
			float dist = 0;
			float minDist;
			
			float[] distList=new float[m_Collide.Count];
			Ennemy[] ennemyList = new Ennemy[m_Collide.Count];
			int[] ennemyPos = new int[m_Collide.Count];

			int i=0;
			foreach (Ennemy enn in m_Collide) {

				// Destroyed enemies are skipped, so i counts only live contacts and the arrays may
				// be only partly filled.
				if(enn!=null)
				{
					dist = Vector3.Distance(enn.transform.position,StartVector.transform.position);
					distList[i] = dist;
					ennemyList[i] = enn;
					i++;
				}
			}

			// Selection sort of the i live contacts by distance: ennemyPos[j] is the index of the
			// j-th nearest. -1 marks a taken slot, and >= picks the last of equal distances.
			int imin=0;
			for(int j = 0; j<i; j++)
			{
				minDist = -1;
				for(int k=0; k<i; k++)
				{
					if(distList[k]!=-1)
					{
						if(minDist==-1 || minDist>=distList[k])
						{
							minDist = distList[k];
							imin=k;
						}
					}
				}
				distList[imin]=-1;
				ennemyPos[j]=imin;
			}

			int newDamage=0;
			for(int k=0; k<i; k++)
			{
				if(ennemyList[ennemyPos[k]]!=null)
				{
					// Damage falls off by rank: with Damage at 10, the three nearest enemies take
					// 10, 5 and 3, and any result below 1 after integer division is raised to 1.
					newDamage=Damage/(k+1);
					if(newDamage<1)
					{
						newDamage=1;
					}
					ennemyList[ ennemyPos[k] ].SetHit(newDamage);
				}
			}
			m_Collide.Clear();
		}
	}

	public override void Shooting  () {
		if (m_NextFrameCantHit) {
			m_ApplyDamage=false;
			m_NextFrameCantHit=false;
		}
		if (!m_Firing) {
			BoxCollision.gameObject.SetActive (true);
			if(m_SpriteBegining)
			{
				m_SpriteBegining.SetActive(true);			
			}
		}
		m_Firing = true;



		if(!UseMaxLenght)
		{			
			// With UseMaxLenght set, no raycast runs and the beam always spans MaxLenght.
			RaycastResult = Physics2D.Raycast((Vector2)StartVector.position, (Vector2)StartVector.up, MaxLenght, m_LayerMask); 
		} 
		float dist = RaycastResult.distance;
		if ( (dist < MaxLenght && !UseMaxLenght) && RaycastResult.collider != null) {
			dist = RaycastResult.distance;
			if(m_SpriteEnd)
			{
				if(!m_SpriteEnd.activeSelf)
				{
					m_SpriteEnd.SetActive(true);
				}
				m_SpriteEnd.transform.position = RaycastResult.point;
			}
		} else {
			dist = MaxLenght;
			if(m_SpriteEnd && m_SpriteEnd.activeSelf)
			{
				m_SpriteEnd.SetActive(false);
			}
		}
	



		// For example, a DamageStep of 4 arms a damage tick at most every 0.25 s of custom time.
		if (CustomDelta.INSTANCE.GetTimeSinceBegining()-m_lastDamage>=1/DamageStep)
		{	
			m_lastDamage=CustomDelta.INSTANCE.GetTimeSinceBegining();
			m_ApplyDamage = true;
		}
		// The box is stretched to the beam length plus 0.15 and centered at the beam's midpoint,
		// so it spans from StartVector to the end point.
		BoxCollision.transform.localScale = new Vector2(1f,dist+0.15f);
		BoxCollision.transform.position = StartVector.position + StartVector.up * dist/2;

		// The raycast target takes full Damage once per tick, and the tick is disarmed whether or
		// not the target has an Ennemy.
		if (m_ApplyDamage && !UseMaxLenght) {
			if(RaycastResult.collider == null)
			{
				m_ApplyDamage =false; 
			}
			else
			{
				if(!UseMaxLenght)
				{

					Ennemy ennemy = RaycastResult.collider.GetComponent<Ennemy>();
					if (ennemy != null)
					{
						m_ApplyDamage = false;
						ennemy.SetHit(Damage);
					}
					else
					{
						m_ApplyDamage = false;
					}
				}
			}
		}
	}

	public override void StopShoot () {
		m_Firing = false;
	}


}
