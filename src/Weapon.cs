using UnityEngine;

/// <summary>
/// Fires a volley, one pooled bullet from each shoot point (itself when there are none), m_FireRate
/// times a second on the game clock while Shooting is called each frame; Shoot fires one volley now.
/// </summary>
public class Weapon : GearWeap
{
	public float m_FireRate = 1;
	[SerializeField] private int m_Type;
	[SerializeField] private bool m_Friendly = true;
	[SerializeField] private Transform[] m_ShootPoints;
	[SerializeField] private bool m_Orient;
	float m_NextShot;
	int m_LastFrame;

	void Update()
	{
		if (m_AutoFire)
		{
			Shooting();
		}
	}

	public override void Shooting()
	{
		float now = CustomDelta.INSTANCE.GetTimeSinceBegining();
		// The first call after a stop, or after a frame without a call, fires at once.
		if (!m_Firing || Time.frameCount > m_LastFrame + 1)
		{
			m_NextShot = now;
		}
		m_Firing = true;
		m_LastFrame = Time.frameCount;
		// A shot due earlier in the frame starts ahead by the time since it was due.
		while (m_FireRate > 0 && m_NextShot <= now)
		{
			Fire(now - m_NextShot);
			m_NextShot += 1 / m_FireRate;
		}
	}

	public override void StopShoot()
	{
		m_Firing = false;
	}

	public void Shoot()
	{
		Fire(0);
	}

	void Fire(float error)
	{
		Transform[] points = (m_ShootPoints == null || m_ShootPoints.Length == 0) ? new Transform[] { transform } : m_ShootPoints;
		foreach (Transform point in points)
		{
			BulletsPool.INSTANCE.SpawnBullet(point, m_Friendly, error, m_Type, null, m_Orient);
		}
	}
}
