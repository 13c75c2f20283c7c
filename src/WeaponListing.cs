/*
 * A scene singleton that maps the drone, primary and secondary enums to prefabs assigned in the
 * inspector. PlayerWeaponManager asks it for the prefab to instantiate. INSTANCE is set in Start,
 * so lookups made earlier find it null. The string parsers recognize one name each, and
 * GetRandomEnum picks any value but the first.
 */
using UnityEngine;

public class WeaponListing : MonoBehaviour {

    public static WeaponListing INSTANCE;

    public static int INVALID = -1;

    /// <summary>
    /// Plain int category codes, separate from the enums below.
    /// </summary>
    public static int TYPE_SECONDARY = 1;
    public static int TYPE_PRIMARY = 0;
    public static int TYPE_DRONE = 2;

    public GameObject BaseDrone;
    public GameObject DroneLaser;

    public GameObject BaseWeapon;
    public GameObject BaseWeapon02;
    public GameObject BaseWeapon03;
    public GameObject Laser01;
    public GameObject Laser02;
    public GameObject Laser03;

    public GameObject Sec_base01;
    public GameObject Sec_base02;

    // Use this for initialization
    void Start () {
        INSTANCE = this;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// NONE comes first, which GetRandomEnum relies on to skip it.
    /// </summary>
    public enum DroneEnum
    {
        NONE,
        BASE_DRONE,
        LASER_DRONE
    }

    /// <summary>
    /// Base and laser lines each list three tiers in order; addPrimary steps slot contents through
    /// them.
    /// </summary>
    public enum WeaponsPrimaryEnum
    {
        NONE,
        PRIMARY_BASE,
        PRIMARY_BASE02,
        PRIMARY_BASE03,
        LASER_01,
        LASER_02,
        LASER_03
    }

    public enum WeaponSecondaryEnum
    {
        NONE,
        SECONDARY_BASE01,
        SECONDARY_BASE02
    }
    
    /// <summary>
    /// Only "base_drone" is recognized; LASER_DRONE has no string, and anything else yields NONE.
    /// </summary>
    public WeaponListing.DroneEnum getDroneEnumForString(string str)
    {
        if(str == "base_drone")
        {
            return WeaponListing.DroneEnum.BASE_DRONE;
        }

        return WeaponListing.DroneEnum.NONE;
    }

    /// <summary>
    /// Only "primary_base" is recognized. Any other string maps to NONE.
    /// </summary>
    public WeaponListing.WeaponsPrimaryEnum getPrimaryEnumForString(string str)
    {
        if(str == "primary_base")
        {
            return WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE;
        }

        return WeaponListing.WeaponsPrimaryEnum.NONE;


    }

    /// <summary>
    /// NONE or an unmatched value returns null, and PlayerWeaponManager then creates nothing.
    /// </summary>
    public GameObject getPrimaryWeaponRef(WeaponListing.WeaponsPrimaryEnum weapon)
    {
        if(weapon == WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE)
        {
            return BaseWeapon;
        }
        else 
        if (weapon == WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE02)
        {
            return BaseWeapon02;
        }
        else
        if (weapon == WeaponListing.WeaponsPrimaryEnum.PRIMARY_BASE03)
        {
            return BaseWeapon03;
        }
        else                 
        if(weapon == WeaponListing.WeaponsPrimaryEnum.LASER_01)
        {
            return Laser01;
        }
        else
        if (weapon == WeaponListing.WeaponsPrimaryEnum.LASER_02)
        {
            return Laser02;
        }
        else
        if (weapon == WeaponListing.WeaponsPrimaryEnum.LASER_03)
        {
            return Laser03;
        }

        return null;
    }

    public GameObject getDroneRef(WeaponListing.DroneEnum drone)
    {
        if(drone == WeaponListing.DroneEnum.BASE_DRONE)
        {
            return BaseDrone;
        }
        else
        if(drone == WeaponListing.DroneEnum.LASER_DRONE)
        {
            return DroneLaser;
        }

        return null;
    }

    /// <summary>
    /// SECONDARY_BASE02 is reached only through tryAddSecondaryBase upgrading a BASE01 slot or
    /// through an inspector selection.
    /// </summary>
    public GameObject getSecondaryRef(WeaponListing.WeaponSecondaryEnum weapEnum)
    {
        if (weapEnum == WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE01)
        {
            return Sec_base01;
        }
        else
        if (weapEnum == WeaponListing.WeaponSecondaryEnum.SECONDARY_BASE02)
        {
            return Sec_base02;
        }

        return null;
    }

    public static T GetRandomEnum<T>()
    {
        System.Array values = System.Enum.GetValues(typeof(T));
        // The int Random.Range excludes its max, so the index runs from 1 to Length minus 1 and
        // the first value, NONE here, is never picked; e.g. WeaponSecondaryEnum gives BASE01 or
        // BASE02. T must be an enum with at least two values.
        return (T)values.GetValue(Random.Range(1,values.Length));
    }
}
