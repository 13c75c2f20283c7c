/*
 * Turns this object about z toward m_Target each frame, easing or snapping as immediate says; a
 * null target leaves it unchanged.
 */
using UnityEngine;

public class LookAtTransform : MonoBehaviour 
{
	public Transform m_Target;
	public bool		immediate; 

	public float	m_MaxRotPerSec = 180.0f;

	void Start () 
	{
	}

	void Update () 
	{
		OrientToTarget(immediate);
	}

	void  OrientToTarget( bool Instant = false ) 
	{
		if( m_Target != null )
		{
			Vector3 vectorToTarget = m_Target.position - transform.position;
			// Eased turns close (m_MaxRotPerSec/360)·delta of the remaining angle per frame; 180
			// at 1/60 s gives about 0.8 percent.
			float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;

			// The instant path is offset by -90 so that up faces the target.
			if( !Instant ) 
				transform.rotation = Quaternion.Lerp (transform.rotation,Quaternion.Euler( new Vector3( 0, 0, angle ) ) , (m_MaxRotPerSec/360.0f) * CustomDelta.INSTANCE.GetDeltaTime() );
			else
				transform.rotation = Quaternion.Euler( new Vector3( 0, 0, angle - 90) );
		}
	}

}
