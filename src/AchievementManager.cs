/*
 * Keeps three achievement flags on a scene singleton. Each method here only sets its flag to true
 * and returns early once it is set; none of them clears a flag.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	public static AchievementManager INSTANCE = null;

	public bool m_CoinKitterAchievementUnlocked = false;

	public float m_CoinKitterTimeNeeded = 30.0f;

	public bool m_NoCoinsOnFirstCycleAchievementUnlocked = false;
	public bool m_NoWeaponOnFirstCycleAchievementUnlocked = false;

	public void CheckCoinKitterAchievement(float CurTime)
	{
		if (m_CoinKitterAchievementUnlocked)
			return;

		// The test is strictly greater-than, so with the default of 30 a time of exactly 30.0 does
		// not unlock it.
		if(CurTime > m_CoinKitterTimeNeeded)
		{
			m_CoinKitterAchievementUnlocked = true;
		}
	}

	public void SetNoCoinsOnFirstCycleAchievement()
	{
		if (m_NoCoinsOnFirstCycleAchievementUnlocked)
			return;

		m_NoCoinsOnFirstCycleAchievementUnlocked = true;
	}

	public void SetNoWeaponOnFirstCycleAchievement()
	{
		if (m_NoWeaponOnFirstCycleAchievementUnlocked)
			return;

		m_NoWeaponOnFirstCycleAchievementUnlocked = true;
	}

	// Use this for initialization
	void Start ()
	{
		// INSTANCE is assigned in Start, so any script that reads it before this runs sees null.
		INSTANCE = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
