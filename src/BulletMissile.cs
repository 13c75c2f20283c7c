/*
 * Steers a transform toward a target. The target is either given through SetTarget or found as the
 * nearest player or enemy, and the missile can also pull its position toward it. Start and
 * SetAutoTarget run the same nearest-target search. Update rotates toward the target and searches
 * again whenever auto-targeting is on and the target is gone, then moves if m_ManageMove is set.
 * Rotation and movement use CustomDelta's scaled delta.
 */
using UnityEngine;
public enum AutoTargetType
{
	ClosestPlayer,
	ClosestEnnemy
};

public class BulletMissile : MonoBehaviour {

	[SerializeField] private bool m_AutoTarget=true;
	[SerializeField] private Transform m_Target;
	[SerializeField] private float m_MaxRotPerSec;
	[SerializeField] private AutoTargetType m_AutoTargetType;
	[SerializeField] private bool m_InstantOrient;
	[SerializeField] public bool m_ManageMove;
	public float m_ManagedSpeed = 5.0f;

	public void SetInstantOrient(bool InstantOrient)
	{
		m_InstantOrient = InstantOrient;
	}
	// Use this for initialization
	void Start () {
		if (m_AutoTarget)
		{
			switch (m_AutoTargetType) {
			// Players[0] is the starting candidate, so the player array must hold at least one
			// entry.
			case AutoTargetType.ClosestPlayer:
				Player[] Players = GameData.INSTANCE.m_Players;
				Transform ClosestPlayer = Players [0].transform;
				float distance = Vector2.Distance (transform.position, ClosestPlayer.position);
				for (int i=1; i<Players.Length; ++i) {
						float tdist = Vector2.Distance (transform.position, Players [i].transform.position);
						if (tdist < distance)
						{
								ClosestPlayer = Players [i].transform;
								distance = tdist;
						}
				}
				m_Target=ClosestPlayer;
				break;
			case AutoTargetType.ClosestEnnemy:
				// With no enemies the target stays null, and Update retries the search on the next
				// frame.
				Ennemy[] Ennemys = GameObject.FindObjectsOfType<Ennemy>();
				if (Ennemys.Length > 0)
				{
					Transform ClosestEnnemy = Ennemys[0].transform;
					distance = Vector2.Distance (transform.position, ClosestEnnemy.position);
						for (int i=1; i<Ennemys.Length; ++i) {
							float tdist = Vector2.Distance (transform.position, Ennemys [i].transform.position);
							if (tdist < distance)
							{
								ClosestEnnemy = Ennemys [i].transform;
								distance = tdist;
							}
						}
						m_Target=ClosestEnnemy;
				}
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		OrientToTarget (m_InstantOrient);

		// A destroyed target compares equal to null in Unity, so losing it triggers a new search.
		if (m_AutoTarget && m_Target == null)
			SetAutoTarget (m_AutoTarget);

		if (m_ManageMove && m_Target != null) {
			// Lerp covers a fraction of the remaining gap each frame, e.g. 0.016 × 5 = 0.08, so
			// the missile eases in rather than moving at a constant speed.
			transform.position = Vector3.Lerp(transform.position, m_Target.position, CustomDelta.INSTANCE.GetDeltaTime() * m_ManagedSpeed);
		}
	}

	public void SetTarget(Transform target)
	{
		m_Target = target;
	}

	public void SetAutoTarget(bool Auto)
	{
		m_AutoTarget = Auto;
		if (m_AutoTarget)
		{
			switch (m_AutoTargetType) {
			case AutoTargetType.ClosestPlayer:
				Player[] Players = GameData.INSTANCE.m_Players;
				Transform ClosestPlayer = Players [0].transform;
				float distance = Vector2.Distance (transform.position, ClosestPlayer.position);
				for (int i=1; i<Players.Length; ++i) {
					float tdist = Vector2.Distance (transform.position, Players [i].transform.position);
					if (tdist < distance)
					{
						ClosestPlayer = Players [i].transform;
						distance = tdist;
					}
				}
				m_Target=ClosestPlayer;
				break;
			case AutoTargetType.ClosestEnnemy:
				Ennemy[] Ennemys = GameObject.FindObjectsOfType<Ennemy>();
				if (Ennemys.Length > 0)
				{
					Transform ClosestEnnemy = Ennemys[0].transform;
					distance = Vector2.Distance (transform.position, ClosestEnnemy.position);
					for (int i=1; i<Ennemys.Length; ++i) {
						float tdist = Vector2.Distance (transform.position, Ennemys [i].transform.position);
						if (tdist < distance)
						{
							ClosestEnnemy = Ennemys [i].transform;
							distance = tdist;
						}
					}
					m_Target=ClosestEnnemy;
				}
				break;
			}
		}
	}

	public void SetTurnSpeed(float DegreePerSec)
	{
		m_MaxRotPerSec = DegreePerSec;
	}

	void OrientToTarget(bool Instant = false)
	{
		if (m_Target != null)
		{
			Vector3 vectorToTarget = m_Target.position - transform.position;
			// Atan2 gives the target's angle from the x axis, so the transform's right vector ends
			// up facing it.
			float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
			if (!Instant)
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, angle)), m_MaxRotPerSec/360.0f * CustomDelta.INSTANCE.GetDeltaTime());
			else
				transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		}
	}
}
