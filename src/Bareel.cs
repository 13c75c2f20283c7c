/*
 * A falling barrel enemy. It drops straight down until its Ennemy component reports death. It then
 * homes toward the DonkeyKong instance and hits it on contact, or once it rises above it. If it
 * first gets near the border at m_MapBorder[2], it fires its Weapon, explodes and removes itself.
 */
using UnityEngine;

public class Bareel : MonoBehaviour
{
    private Ennemy m_EnnemyComp;
    private bool m_CanDamageBoss = false;

    [SerializeField] private Weapon m_Weapon = null;

    [SerializeField] private Rotate m_SpriteRotate = null;

    [SerializeField] private float m_Speed = 2.0f;
    [SerializeField] private float m_MaxRotPerSec = 270.0f;
    private Transform m_Target;
    [SerializeField] private Transform m_Dir;

    [SerializeField] private GameObject m_LaserRelease = null;

    // Use this for initialization
    void Start ()
    {
        m_EnnemyComp = GetComponent<Ennemy>();

        if (DonkeyKong.INSTANCE.transform != null)
            m_Target = DonkeyKong.INSTANCE.transform;
    }

    /// <summary>
    /// Atan2 gives the angle that points m_Dir's right axis at the target. Movement at 196 follows
    /// that axis. The Lerp moves a fixed fraction of the remaining angle each frame, so the turn
    /// slows as it closes.
    /// </summary>
    void OrientToTarget(bool Instant = false)
    {
        if (m_Target != null)
        {
            Vector3 direction = m_Target.position - m_Dir.position;

            float atan = (Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);

            // Example factor: 0.75 × delta 0.016 = 0.012 of the remaining turn each frame.
            if(!Instant)
                m_Dir.rotation = Quaternion.Lerp(m_Dir.rotation, Quaternion.Euler(new Vector3(0, 0, atan)), (m_MaxRotPerSec / 360.0f) * CustomDelta.INSTANCE.GetDeltaTime());
            else
                m_Dir.rotation = Quaternion.Euler(new Vector3(0, 0, atan));
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!m_CanDamageBoss)
        {
            transform.position += new Vector3(0.0f, -1.0f, 0.0f) * m_Speed * CustomDelta.INSTANCE.GetDeltaTime();
        }
        else
        {
            OrientToTarget(false);

            transform.position += m_Dir.right * m_Speed * CustomDelta.INSTANCE.GetDeltaTime();
        }

        // Death does not destroy the barrel here. It switches to homing mode, stops the hit sprite
        // swap, restores the normal sprite and starts it spinning.
        if (m_EnnemyComp.GetJustDied())
        {
            m_EnnemyComp.m_ChangeSpriteOnHit = false;
            m_EnnemyComp.SetSpriteClassic();
            m_CanDamageBoss = true;
            m_SpriteRotate.enabled = true;
        }

        if (m_CanDamageBoss)
        {
            // A hit counts if the barrel is anywhere above the boss's y, or within 0.2 units of
            // it.
            if (transform.position.y > DonkeyKong.INSTANCE.transform.position.y ||
                Vector2.Distance(DonkeyKong.INSTANCE.transform.position, transform.position) < 0.2f)
            {
                DonkeyKong.INSTANCE.SetHit();
                m_EnnemyComp.Explode();
                Destroy(this.gameObject);
                // Destroy only takes effect at the end of the frame. Without this return, the
                // border check below could still shoot and explode a second time.
                return;
            }
        }

        // The barrel triggers 0.5 units before it reaches that border's y.
        if(transform.position.y <= GameData.INSTANCE.m_MapBorder[2].transform.position.y + 0.5f)
        {
            m_Weapon.Shoot();
            m_EnnemyComp.Explode();
            Destroy(this.gameObject);
        }
    }
}
