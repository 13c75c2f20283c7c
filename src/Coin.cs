/*
 * Drives a pooled coin through four states. It pops toward a point beside its spawn, falls, homes
 * in on the first player once close enough, then flies to the coin reserve and awards points.
 * CoinsPool starts it with Init, and the coin reports back to CoinsPool when it drops below m_MaxY
 * or reaches the reserve. All motion uses CustomDelta's scaled delta.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	private const float m_PopDrag = 5.0f;

	private enum CoinState{
		Spawning,
		Spawned,
		ToPlayer,
		ToReserve
	};

	// CurDir sert a la direction du mouvement
	public float m_Speed = 1.0f;
	public float m_ToPlayerSpeed = 5.0f;
	public float m_ToReserveSpeed = 15.0f;
	public float m_MaxRotPerSec = 180;
	public bool m_OrientToTarget;

	public int m_PointsCount = 100;

	private float m_MainCollideRadius = 1.9f;
	private float m_SecondaryCollideRadius = 0.15f;

	private Vector2 m_CurDir;
	private CoinState m_State = CoinState.Spawned;
	private float m_PopVelocity = 5.0f;


	/// <summary>
	/// This is compared with squared distances, so 5 gives a pickup range of about 2.24 units.
	/// </summary>
	private float m_RamassageRadius = 5.0f;
	/// <summary>
	/// This is also compared with squared distances, giving a range of about 0.32 units.
	/// </summary>
	private float m_ToReserveRadius = 0.1f;
	private bool m_GoToPlayerPos;
	private bool m_GoToReserve;
	private Transform m_Target;
	private Vector2 m_SpawnTarget;
	public Transform m_Sprite;
	private Player m_AssociatedPlayer;
	public Vector2 m_CurPos;
	private Rigidbody2D m_RigidBody;
	private float m_PreviousTimeScale;
	private float m_KiteTime = 0.0f;

	void OrientToTarget(bool Instant = false)
	{
		if (m_Target != null)
		{
			Vector3 vectorToTarget = m_Target.position - transform.position;
			float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
			if (!Instant)
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, angle)), (m_MaxRotPerSec/360.0f) * CustomDelta.INSTANCE.GetDeltaTime());
			else
				transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

			// The sprite child is reset to no rotation so it stays upright while the parent turns.
			if (!m_OrientToTarget)
				m_Sprite.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		}
	}
	// Use this for initialization
	void Awake () {
	
	}
	
	public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void Init(Vector2 pos, Vector2 Dir, float Drag = m_PopDrag)
	{
		gameObject.SetActive (true);
		transform.localRotation = new Quaternion ();
		m_CurDir = Dir;
		m_SpawnTarget = pos + Dir;
		m_KiteTime = 0.0f;

		m_PreviousTimeScale = CustomDelta.INSTANCE.GetTimeScale ();
		
		transform.position = pos;
		m_State = CoinState.Spawning;
		m_CurPos = pos;
	}



	void Spawned() {

		m_CurDir = new Vector3 (0, 1, 0);
		m_PreviousTimeScale =  CustomDelta.INSTANCE.GetTimeScale ();
		m_State = CoinState.Spawned;
	}
	void Update () {
		Vector2 CurPos = transform.position;

		// Below m_MaxY the coin is taken off the shown count and hidden, whatever its state.
		if (CurPos.y <= GameData.INSTANCE.m_MaxY) {
						CoinsPool.INSTANCE.NotifyCoinDisapear ();
						Hide ();
						return;
				}
	
		switch (m_State) {
						case CoinState.Spawning:
								bool NeedSpawned=false;
								// Coming within 0.5 of either side limit clamps x and ends the pop
								// at once.
								if (CurPos.x < GameData.INSTANCE.m_LimitX.x + 0.5f) {
										NeedSpawned=true;
										CurPos.x = GameData.INSTANCE.m_LimitX.x + 0.5f;
								} else if (CurPos.x > GameData.INSTANCE.m_LimitX.y - 0.5f) {
										NeedSpawned=true;
										CurPos.x = GameData.INSTANCE.m_LimitX.y - 0.5f;
								}

			// This is a squared distance, so 0.0001 means within 0.01 units of the target.
			float distance = Vector2.SqrMagnitude(CurPos - m_SpawnTarget);

								if (NeedSpawned) {
										transform.position=CurPos;
										Spawned ();
								}
								else if (distance  < 0.0001f) {
										 Spawned ();
							}
								else
 										transform.position = Vector2.Lerp (CurPos, m_SpawnTarget, CustomDelta.INSTANCE.GetDeltaTime() * m_PopVelocity);
								


								
								// The pickup test uses the position from before this frame's lerp.
								distance = Vector2.SqrMagnitude (CurPos - GameData.INSTANCE.m_PlayerPos);
								
								if (distance < m_RamassageRadius)
								{
										Spawned ();
										m_Target = GameData.INSTANCE.m_Players[0].transform;
										m_GoToPlayerPos = true;
										OrientToTarget (true);
										m_State = CoinState.ToPlayer;
								}

								// The pop target itself sinks at m_Speed, so the coin keeps
								// drifting down while it settles.
								m_SpawnTarget += new Vector2(0, 1) * -m_Speed * CustomDelta.INSTANCE.GetDeltaTime();
								

								break;
						case CoinState.Spawned:
			// Spawned set m_CurDir to (0,1), so negating m_Speed moves the coin straight down.
			CurPos = CurPos + m_CurDir * -m_Speed* CustomDelta.INSTANCE.GetDeltaTime();
								distance = Vector2.SqrMagnitude (CurPos - GameData.INSTANCE.m_PlayerPos);
								transform.position = CurPos;
								if (distance < m_RamassageRadius)
								{
										m_Target = GameData.INSTANCE.m_Players[0].transform;
										m_GoToPlayerPos = true;
										OrientToTarget (true);
										m_State = CoinState.ToPlayer;
								}
								break;
						case CoinState.ToPlayer:
								m_KiteTime += CustomDelta.INSTANCE.GetDeltaTime ();

								AchievementManager.INSTANCE.CheckCoinKitterAchievement(m_KiteTime);

								// Moves along transform.right, which OrientToTarget turns
								// gradually toward the player, so the coin curves in.
								CurPos = CurPos + (Vector2)transform.right * m_ToPlayerSpeed * CustomDelta.INSTANCE.GetDeltaTime();
								distance = Vector2.SqrMagnitude (CurPos - GameData.INSTANCE.m_PlayerPos);
								transform.position = CurPos;
								if (distance < m_ToReserveRadius)
								{
					GetComponent<AudioSource>().Play();
										m_GoToReserve = true;
										m_Target = MiscList.INSTANCE.m_CoinReserve;
										OrientToTarget (true);
										// The reserve direction is fixed here, so from now on the
										// coin flies straight without further steering.
										m_CurDir = transform.right;
										GameData.INSTANCE.m_Players[0].AddPointsInstant(m_PointsCount);
										m_State = CoinState.ToReserve;
								}
								else
					OrientToTarget (false);
								break;
						case CoinState.ToReserve:
								CurPos = CurPos + m_CurDir * m_ToReserveSpeed * CustomDelta.INSTANCE.GetDeltaTime();
			// Distance is measured from the position before this frame's move.
			distance = Vector2.SqrMagnitude((Vector2)(transform.position - m_Target.position));
								transform.position = CurPos;
			if (distance < m_ToReserveRadius)
								{
										GameData.INSTANCE.m_Players[0].AddPoints(m_PointsCount);
										CoinsPool.INSTANCE.NotifyCoinDisapear ();
										Hide ();
								}
								break;
				}
	}
}
