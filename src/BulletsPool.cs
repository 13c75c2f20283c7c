/*
 * A singleton front for several MonoBulletPool instances that routes spawns and disappearances by
 * bullet type index.
 */
using UnityEngine;

public class BulletsPool : MonoBehaviour {

	public static BulletsPool INSTANCE;

	[SerializeField] private MonoBulletPool[] m_BulletPools;

	// Use this for initialization
	void Start () {
		INSTANCE = this;
	}

	public void NotifyBulletDisapear(Bullet b)
	{
		// Types outside the array, including -1 for unpooled bullets, are ignored.
		if (b.m_Type >= 0 && b.m_Type < m_BulletPools.Length)
		{
			m_BulletPools[b.m_Type].NotifyBulletDisapear(b);
		}
	}

	public void SpawnBullet(Transform T, bool Friendly, float Error, int Type = -1, Transform Target = null, bool Orient = false)
	{
		m_BulletPools[Type].SpawnBullet (T, Friendly, Error, Type, Target, Orient);
	}
}
