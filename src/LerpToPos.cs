/*
 * Eases the object toward m_Target, activates the target once within 0.2 units, then destroys
 * itself. It also destroys itself when the target is missing.
 */
using UnityEngine;

public class LerpToPos : MonoBehaviour {
	public Transform m_Target;
    bool m_ActivateTargetOnReach = true;
    bool m_DestroyOnReach = true;
	// Use this for initialization

    public void Init(Transform Target) { 
        m_Target = Target;
    }
	

	
	// Update is called once per frame
	void Update () {
        if (m_Target != null)
        {
            // Each frame covers a 2*dt share of the remaining gap, for example 3.2% at a dt of
            // 0.016, so the motion slows as the object gets closer.
            transform.position = Vector2.Lerp(transform.position, m_Target.position, 2 * CustomDelta.INSTANCE.GetDeltaTime());

            if (Vector2.Distance(transform.position, m_Target.position) <= 0.2f)
            {
                if (m_ActivateTargetOnReach)
                {
                    m_Target.gameObject.SetActive(true);
                    if (m_DestroyOnReach)
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
        else
        {
            Destroy(gameObject);
        }
	}
}
