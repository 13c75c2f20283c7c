using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weapon pickup: on Start it draws one kind the first player can still take, a primary family,
/// the base secondary or a drone; the other two stay NONE, all three when nothing can be taken.
/// </summary>
public class WeaponCollectable : MonoBehaviour
{
	public WeaponListing.WeaponsPrimaryEnum m_Primary;
	public WeaponListing.WeaponSecondaryEnum m_Secondary;
	public WeaponListing.DroneEnum m_DroneValue;

	void Start()
	{
		PlayerWeaponManager weapons = GameData.INSTANCE.m_Players[0].WaponManager;
		List<int> kinds = new List<int>();
		if (weapons.CanAddPrimary(WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE))
		{
			kinds.Add(0);
		}
		if (weapons.CanAddPrimary(WeaponListing.WeaponsPrimaryEnum.LASER_01))
		{
			kinds.Add(1);
		}
		if (weapons.CanAddSecondary())
		{
			kinds.Add(2);
		}
		if (weapons.CanAddDrone())
		{
			kinds.Add(3);
		}
		if (kinds.Count == 0)
		{
			return;
		}
		int kind = kinds[Random.Range(0, kinds.Count)];
		if (kind == 0)
		{
			m_Primary = WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE;
		}
		else if (kind == 1)
		{
			m_Primary = WeaponListing.WeaponsPrimaryEnum.LASER_01;
		}
		else if (kind == 2)
		{
			m_Secondary = WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE01;
		}
		else
		{
			m_DroneValue = WeaponListing.GetRandomEnum<WeaponListing.DroneEnum>();
		}
	}

	public void destroy()
	{
		Destroy(gameObject);
	}
}
