/*
 * Rotates the object about Z so that its local x axis points at m_LookAt, every frame while the
 * effect is enabled and a target is set.
 */
using UnityEngine;

public class LookAt : MonoBehaviour {
	public Transform m_LookAt;
	
	public bool m_EffectEnabled;
	// Use this for initialization

	void Start () {

	}

	public void Look()
	{
		Vector3 dir = m_LookAt.position - transform.position;
		// For example, a target straight above gives atan2(1, 0), which is 90 degrees.
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
	
	}

	public void SetTarget(Transform target)
	{
		m_LookAt = target;
	}

	public void SetEnabled(bool enabled)
	{
		m_EffectEnabled = enabled;
	}
	// Update is called once per frame
	void Update () {
		if(!m_EffectEnabled || m_LookAt==null)
		{
			return;
		}
		Look();
	}
}
