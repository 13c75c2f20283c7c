/*
 * At start, mirrors this object horizontally when its parent's up vector points toward positive x,
 * and mirrors the z rotation of each transform in m_TransformToRotate to match.
 */
using UnityEngine;

public class ChangeSprite : MonoBehaviour {

	public	bool	InvertX;
	SpriteRenderer	m_SpriteRenderer;

	public	Transform[]	m_TransformToRotate;
	// Use this for initialization
	void Start () 
	{
		m_SpriteRenderer = GetComponent<SpriteRenderer>();

		Transform t = transform.parent;

		if ( t == null )
			return;

		if ( t.up.x > 0 )
		{
			Vector3 v = transform.localScale;
			transform.localScale = new Vector3( -v.x , v.y , v.z );

			foreach ( Transform trans in m_TransformToRotate )
			{
				Vector3 euler = trans.localRotation.eulerAngles;
				// Mirroring z: 30 degrees becomes 330.
				trans.localRotation = Quaternion.Euler(0,0,360-euler.z);

			}
		}

	}
	
	// Update is called once per frame
	void Update () 
	{

	}
}
