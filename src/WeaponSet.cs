using UnityEngine;

/// <summary>
/// The weapons an enemy fires together.
/// </summary>
[System.Serializable]
public class WeaponSet
{
	public GearWeap[] m_Weapons;

	public void Shooting()
	{
		if (m_Weapons == null)
		{
			return;
		}
		foreach (GearWeap w in m_Weapons)
		{
			if (w != null)
			{
				w.Shooting();
			}
		}
	}
}
