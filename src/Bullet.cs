/*
 * Moves a bullet each frame and tests it against the player, or against blockers and enemies. It
 * hides the bullet when it leaves the screen, hits something or runs out of lifetime. TrueInit
 * caches components once, and Init then spawns the bullet. Pooled bullets (m_Type not -1) are
 * deactivated and reported to BulletsPool, and others are destroyed.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	[SerializeField] private bool m_FixedDir;
	[SerializeField] private bool m_Friendly = true;
	[SerializeField] private float m_Speed = 1;
	private Rigidbody2D m_RigidBody;
	public Hitbox m_HitBox;
	private Vector3 m_FixedDirection;
	private Collider2D m_Collider;
	private Renderer m_Renderer;
	[SerializeField] private int m_Damages = 1;
	/// <summary>
	/// -1 means no lifetime limit; any other value is copied into m_CurLifeTime by Init and counted
	/// down in Update.
	/// </summary>
	[SerializeField] private float m_LifeTime = -1.0f;
	private float m_CurLifeTime = -1.0f;
	private float m_PreviousTimeScale = 1.0f;

	public int m_Type = -1;
	public bool m_CanDamage = true;
	public bool m_DestroyOnExitScreen = true;

	private Vector2 m_CurPos;
	private int m_Index = -1;

	public void SetSpeed(float Speed)
	{
		m_Speed =Speed;
	}

	/// <summary>
	/// Passing Notify as false deactivates a pooled bullet without telling BulletsPool.
	/// </summary>
	public void Hide(bool Notify=true)
	{
		if (m_Type != -1) {
						if (Notify)
								BulletsPool.INSTANCE.NotifyBulletDisapear (this);
						DisableItem ();
				} else
						Destroy (gameObject);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (m_DestroyOnExitScreen && !GameData.INSTANCE.isInsideScreen (m_CurPos)) {
			Hide();
			return;
		}

		if (m_CanDamage) {
			
			if (!m_Friendly)
			{
				if (m_HitBox.Collide(GameData.INSTANCE.m_PlayerPos))
				{
					GameData.INSTANCE.m_Players[0].SetHit();
				}
			}
			else
			{
				// Friendly bullets test blockers before enemies and stop at the first hit, so one
				// bullet damages at most one enemy.
				foreach(BlockBulletsVertical b in EnnemyManager.INSTANCE.m_BlockBulletFriendlyItems)
				{
					if (b.Collide(m_HitBox.m_Pos))
					{
						Hide();
						return;
					}
				}
				foreach(Ennemy e in EnnemyManager.INSTANCE.m_EnnemyList)
				{
					if (e.Collide(m_HitBox))
					{
						e.SetHit(m_Damages);
						Hide();
						return;
					}
				}
			}
		}
		if (m_LifeTime != -1.0f) {
			m_CurLifeTime -= CustomDelta.INSTANCE.GetDeltaTime ();
			if (m_CurLifeTime <= 0.0f)
			{
				Hide();
				return;
			}
		}
		
		// m_CurPos, which the off-screen test reads, is only refreshed here while the bullet
		// moves.
		if (m_Speed != 0.0f) {
			if (m_FixedDir)
			{
				transform.position += m_FixedDirection * m_Speed *  CustomDelta.INSTANCE.GetDeltaTime();
				
			}
			else
			{
				transform.position += transform.right *  m_Speed * CustomDelta.INSTANCE.GetDeltaTime();
			}
			m_CurPos = transform.position;
		}
	}

	void DisableItem()
	{
		gameObject.SetActive (false);
	}
	
	void EnableItem()
	{
		gameObject.SetActive (true);
	}

	public void TrueInit(int  Index)
	{
		m_RigidBody = GetComponent<Rigidbody2D> ();
		m_Collider = GetComponent<Collider2D> ();
		m_Renderer = GetComponent<Renderer> ();
		
		m_Index = Index;

		DisableItem ();
	}
	public void Init(Transform T, bool friendly, float error, int Type = -1, Transform Target = null, bool Orient = false)
	{
		EnableItem ();
		m_CurLifeTime = m_LifeTime;
		Vector3 Dir = T.up;
		if (Orient)
			transform.rotation = T.rotation;
		// Starts the bullet ahead along T.up by the distance it would cover in error seconds, e.g.
		// speed 10 and error 0.02 place it 0.2 units out.
		transform.position = T.position + Dir * m_Speed * error;
		if (m_FixedDir)
		{
			m_FixedDirection = Dir;
		}
		// The rigidbody is cached only by TrueInit; its velocity is set once here from the time
		// scale at spawn.
		if (m_RigidBody != null) {
			m_RigidBody.velocity = Dir * m_Speed * CustomDelta.INSTANCE.GetTimeScale();
			m_PreviousTimeScale = CustomDelta.INSTANCE.GetTimeScale();
		}
		if (Target != null)
		{
			BulletMissile BM = GetComponent<BulletMissile>();
			if (BM != null)
				BM.SetTarget(Target);
		}
		m_HitBox.UpdatePos ();
		m_CurPos = transform.position;
	}
}
