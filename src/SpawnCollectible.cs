/*
 * Each press of m_KeyToSpawn, K by default, spawns a copy of m_WeaponCollectible at world point
 * (0, 7.3, 0).
 */
using UnityEngine;

public class SpawnCollectible : MonoBehaviour {

    public GameObject m_WeaponCollectible;

    public KeyCode m_KeyToSpawn = KeyCode.K;

    // Update is called once per frame
    void Update () {
        if(Input.GetKeyDown(m_KeyToSpawn))
        {
            GameObject collectible = GameObject.Instantiate(m_WeaponCollectible);

            collectible.transform.position = new Vector3(0, 7.3f, 0);
        }
    }
}
