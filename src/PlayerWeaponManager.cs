/*
 * Owns the player's loadout in three slot groups: drones at DronePosition, two primary slots, and
 * secondaries at SecondaryPosition. start sizes the slot arrays and fills them from the inspector
 * selections. After that, update fires or stops every filled slot from Fire2 each frame, and the
 * add methods fill or upgrade slots. Prefabs come from WeaponListing.INSTANCE by enum. Each
 * successful creation bumps m_UpgradeCount, and empty slots stay null and are skipped.
 */
using UnityEngine;

[System.Serializable]
public class PlayerWeaponManager  {

    /// <summary>
    /// Inspector choices read once by createWeapons; entry order is slot order, and entries past
    /// the slot count create nothing.
    /// </summary>
    public WeaponListing.DroneEnum[] DroneSelection;
    public WeaponListing.WeaponsPrimaryEnum[] PrimarySelection;
    public WeaponListing.WeaponSecondaryEnum[] SecondarySelection;

    public Transform[] DronePosition;
    public Transform PrimaryTransform;
    public Transform[] SecondaryPosition;

    /// <summary>
    /// Drone slots, null where empty; each drone gets its slot transform as m_PosTarget instead of
    /// a parent.
    /// </summary>
    Drone[] Drones;
    /// <summary>
    /// addPrimary and GetWeaponLevel treat slot 0 as the base line and slot 1 as the laser line.
    /// </summary>
    public GearWeap[] Primary;
    public GearWeap[] Secondary;
    /// <summary>
    /// Parallel to Secondary, recording which enum built each slot; empty slots keep the default
    /// NONE.
    /// </summary>
    public WeaponListing.WeaponSecondaryEnum[] SecondaryType;

    /// <summary>
    /// Starts at -1 and rises by one for each weapon or drone actually created, counting both
    /// initial ones and tier replacements; e.g. one starting primary plus one upgrade gives 1.
    /// </summary>
    public int m_UpgradeCount = -1;


    Transform ParentTransform;

    public void start(Transform parent)
    {
        // start must run before update or any add method, since every slot array is null until
        // here; Primary always has two slots whatever PrimarySelection holds.
        Drones = new Drone[DronePosition.Length];
        Primary = new GearWeap[2];
        Secondary = new GearWeap[SecondaryPosition.Length];
        SecondaryType = new WeaponListing.WeaponSecondaryEnum[SecondaryPosition.Length];

        // Set before createWeapons because instantiatePrimary parents to it.
        ParentTransform = parent;

        createWeapons();
    }

    public void update(bool canShoot)
    {
        // While shooting is blocked, every slot is told to stop each frame and Fire2 is ignored.
        if (!canShoot)
        {
            foreach (GearWeap w in Primary)
            {
                if (w != null)
                {
                    w.StopShoot();
                }
            }

            foreach (Drone w in Drones)
            {
                if (w != null)
                {
                    w.StopShoot();
                }
            }

            foreach (GearWeap w in Secondary)
            {
                if (w != null)
                {
                    w.StopShoot();
                }
            }

            return;
        }

        // GetButton stays true while held, so Shoot and Shooting repeat every frame; release sends
        // StopShoot once through GetButtonUp.
        if (Input.GetButton("Fire2"))
        {
            foreach (Drone w in Drones)
            {
                if (w != null)
                {
                    w.Shoot();
                }
            }

            foreach (GearWeap w in Primary)
            {
                if (w != null)
                {
                    w.Shooting();
                }
            }


            foreach (GearWeap w in Secondary)
            {
                if (w != null)
                {
                    w.Shooting();
                }
            }

        }
        else if (Input.GetButtonUp("Fire2"))
        {
            foreach (GearWeap w in Primary)
            {
                if (w != null)
                {
                    w.StopShoot();
                }
            }

            foreach (Drone w in Drones)
            {
                if (w != null)
                {
                    w.StopShoot();
                }
            }

            foreach (GearWeap w in Secondary)
            {
                if (w != null)
                {
                    w.StopShoot();
                }
            }

        }
    }

    public int GetUpgradeCount()
    {
        return m_UpgradeCount;
    }

    /// <summary>
    /// Same firing as a held Fire2 but with no input or canShoot check.
    /// </summary>
    public void ShootWithEverything()
    {
        foreach (Drone w in Drones)
        {
            if (w != null)
            {
                w.Shoot();
            }
        }

        foreach (GearWeap w in Primary)
        {
            if (w != null)
            {
                w.Shooting();
            }
        }


        foreach (GearWeap w in Secondary)
        {
            if (w != null)
            {
                w.Shooting();
            }
        }
    }

    public void createWeapons()
    {
        // count is the position in each selection array and becomes the slot index.
        int count = 0;

        foreach (WeaponListing.DroneEnum drone in DroneSelection)
        {
            instantiateDrone(drone, count);
            count++;
        }

        count = 0;

        foreach (WeaponListing.WeaponsPrimaryEnum weap in PrimarySelection)
        {
            instantiatePrimary(weap, count);
            count++;
        }

        count = 0;

        foreach (WeaponListing.WeaponSecondaryEnum weap in SecondarySelection)
        {
            instantiateSecondary(weap, count);
            count++;
        }
    }

    public void instantiateDrone(WeaponListing.DroneEnum selectedEnum, int number)
    {
        // An out-of-range slot or a missing prefab returns early without touching m_UpgradeCount.
        if(number > DronePosition.Length - 1)
        {
            return;
        }

        GameObject DroneToInstantiate = WeaponListing.INSTANCE.getDroneRef(selectedEnum);

        if (DroneToInstantiate == null)
        {
            return;
        }

        DroneToInstantiate = GameObject.Instantiate(DroneToInstantiate);
        DroneToInstantiate.transform.position = DronePosition[number].position;

        Drone newDrone = DroneToInstantiate.GetComponent<Drone>();
        newDrone.m_PosTarget = DronePosition[number];
        // Overwrites the slot as is; the upgrade paths call remove() on the old occupant first.
        Drones[number] = newDrone;

        m_UpgradeCount += 1;
    }

    public void instantiatePrimary(WeaponListing.WeaponsPrimaryEnum selectedEnum, int number)
    {
        if(number > Primary.Length - 1)
        {
            return;
        }

        if(PrimaryTransform == null)
        {
            return;
        }

        GameObject WeaponToInstantiate = WeaponListing.INSTANCE.getPrimaryWeaponRef(selectedEnum);

        if(WeaponToInstantiate == null)
        {
            return;
        }

        WeaponToInstantiate = GameObject.Instantiate(WeaponToInstantiate);
        // Both primary slots are parented to ParentTransform and placed at the same
        // PrimaryTransform point.
        WeaponToInstantiate.transform.SetParent(ParentTransform);
        WeaponToInstantiate.transform.position = PrimaryTransform.position;

        GearWeap newWeap = WeaponToInstantiate.GetComponent<GearWeap>();
        Primary[number] = newWeap;

        m_UpgradeCount += 1;
    }

    public void instantiateSecondary(WeaponListing.WeaponSecondaryEnum selectedEnum, int number)
    {
        if (number > SecondaryPosition.Length - 1)
        {
            return;
        }

        GameObject WeaponToInstantiate = WeaponListing.INSTANCE.getSecondaryRef(selectedEnum);

        if (WeaponToInstantiate == null)
        {
            return;
        }

        WeaponToInstantiate = GameObject.Instantiate(WeaponToInstantiate);
        // Zero local position and rotation place it exactly on its slot transform.
        WeaponToInstantiate.transform.SetParent(SecondaryPosition[number]);
        WeaponToInstantiate.transform.localPosition = new Vector3(0, 0, 0);
        WeaponToInstantiate.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        GearWeap newWeap = WeaponToInstantiate.GetComponent<GearWeap>();
        Secondary[number] = newWeap;
        // Kept in step with Secondary so CanAddSecondary and tryAddSecondaryBase can read the
        // type.
        SecondaryType[number] = selectedEnum;

        m_UpgradeCount += 1;
    }

    /// <summary>
    /// Drones are not shown or hidden here.
    /// </summary>
    public void ShowAllWeapons(bool show)
    {
        foreach(GearWeap w in Primary)
        {
            if(w != null)
            {
                w.Show(show);
            }
        }

        foreach (GearWeap w in Secondary)
        {
            if (w != null)
            {
                w.Show(show);
            }
        }
    }

	/// <summary>
	/// -1 means an empty slot or any enum other than PRIMARY_BASE and LASER_01, including the
	/// higher tier values.
	/// </summary>
	public int GetWeaponLevel(WeaponListing.WeaponsPrimaryEnum weap)
	{
		if (weap == WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE) 
		{
			if (Primary[0] == null) 
			{
				return -1;
			}
			return Primary[0].getLevel();
		}
		else 
		if (weap == WeaponListing.WeaponsPrimaryEnum.LASER_01) 
		{
			if (Primary[1] == null) 
			{
				return -1;
			}
			return Primary[1].getLevel();
		}

		return -1;
	}

	public bool CanAddPrimary(WeaponListing.WeaponsPrimaryEnum weap)
	{
		// True for an empty slot, level 0 or level 1; level 2 returns false. Unmapped enums give
		// -1 and so pass.
		return GetWeaponLevel(weap) < 2;
	}

    public bool CanAddDrone()
    {
        // True as soon as any drone slot is free, the same condition addDrone needs to place one.
        foreach(Drone d in Drones)
        {
            if(d == null)
            {
                return true;
            }
        }

        return false;
    }

    public bool CanAddSecondary()
    {
        // Reads only slots 0 and 1, so at least two secondary slots are required; it refuses only
        // when both hold SECONDARY_BASE02.
        if(SecondaryType[0] == WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE02)
        {
            if(SecondaryType[1] == WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE02)
            {
                return false;
            }
        }

        return true;
    }

    public void addPrimary(WeaponListing.WeaponsPrimaryEnum weap)
    {
        // Each call raises the line one step by current level: empty creates tier 1, level 0 swaps
        // to tier 2, level 1 to tier 3, and any higher level does nothing.
        if(weap == WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE)
        {
            if (Primary[0] == null)
            {
                instantiatePrimary(WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE, 0);
            }
            else if(Primary[0].getLevel() == 0)
            {
                Primary[0].remove();
                instantiatePrimary(WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE02, 0);
            }
            else if(Primary[0].getLevel() == 1)
            {
                Primary[0].remove();
                instantiatePrimary(WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE03, 0);
            }
        }
        else if(weap == WeaponListing.WeaponsPrimaryEnum.LASER_01)
        {
            if (Primary[1] == null)
            {
                instantiatePrimary(WeaponListing.WeaponsPrimaryEnum.LASER_01, 1);
            }
            else if (Primary[1].getLevel() == 0)
            {
                Primary[1].remove();
                instantiatePrimary(WeaponListing.WeaponsPrimaryEnum.LASER_02, 1);
            }
            else if (Primary[1].getLevel() == 1)
            {
                Primary[1].remove();
                instantiatePrimary(WeaponListing.WeaponsPrimaryEnum.LASER_03, 1);
            }
        }
    }

    public void addSecondary(WeaponListing.WeaponSecondaryEnum weap)
    {
        // Only SECONDARY_BASE01 pickups act; any other value is ignored.
        if(weap == WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE01)
        {
            tryAddSecondaryBase();
        }
    }

    void tryAddSecondaryBase()
    {
        //find good oldbase to ugrade
        int goodPos = -1;
        int count = 0;

        // An empty slot wins over any upgrade: the first null slot gets a new SECONDARY_BASE01 and
        // the scan stops. Otherwise the first BASE01 slot is remembered; e.g. [BASE02, BASE01]
        // upgrades slot 1, while [BASE01, null] fills slot 1.
        foreach (GearWeap weap in Secondary)
        {
            if (weap == null)
            {
                Debug.Log("instanciate : " + count);
                instantiateSecondary(WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE01, count);
                goodPos = -1;
                return;
            }
            else
            if(SecondaryType[count] == WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE01 && goodPos < 0)
            {
                Debug.Log("store valid pos for updgrade : " + count);
                goodPos = count;
            }

            count += 1;
        }
       
        // With no free slot and no BASE01 left, nothing changes.
        if(goodPos >= 0)
        {
            Debug.Log("secondary updgrade : " + goodPos);

            // upgrade
            if (SecondaryType[goodPos] == WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE01)
            {
                Secondary[goodPos].remove();
                instantiateSecondary(WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE02, goodPos);
            }
        }
    }

    public void addDrone(WeaponListing.DroneEnum droneEnum)
    {
        int count = 0;

        // Fills the first free slot only; when every slot is taken, nothing is created.
        foreach (Drone d in Drones)
        {
            if (d == null)
            {
                instantiateDrone(droneEnum, count);
                return;
            }

            count += 1;
        }
    }
}
