/*
 * Makes an object trail m_PosTarget and passes fire and stop commands on to its weapons that are
 * not auto-firing.
 */
using UnityEngine;

public class Drone : MonoBehaviour
{
    [SerializeField] public Transform m_PosTarget;
    [SerializeField] float m_Damping;

    public GearWeap[] Weapons;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if(m_PosTarget == null)
        {
            return;
        }

        // Each frame covers the fraction m_Damping of the remaining gap. A value of 0.1 closes a
        // tenth of the gap per frame, and 1 snaps straight to the target.
        transform.position = Vector3.Lerp(transform.position, m_PosTarget.position, m_Damping);
    }

    public void Shoot()
    {
        foreach (GearWeap w in Weapons)
        {
            if (w == null)
            {
                continue;
            }
            // Weapons that report AutoFire are left alone here, and null slots are skipped.
            if (!w.AutoFire())
            {
                w.Shooting();
            }
        }
    }

    public void StopShoot()
    {
        foreach (GearWeap w in Weapons)
        {
            if (w == null)
            {
                continue;
            }
            if (!w.AutoFire())
            {
                w.StopShoot();
            }
        }
    }
}
