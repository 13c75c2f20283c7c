/*
 * Circle hitbox whose center is copied from the transform on every Update, or whenever UpdatePos
 * is called.
 */
using UnityEngine;

public class Hitbox : MonoBehaviour {
	public float m_SqrSize;
	public Vector2 m_Pos;

	public bool Collide(Hitbox Box)
	{
		float sqrDistance = Vector2.SqrMagnitude (Box.m_Pos - m_Pos);
		return((sqrDistance - m_SqrSize + Box.m_SqrSize)<0);
	}

	public bool Collide(Vector2 Pos)
	{
		float sqrDistance = Vector2.SqrMagnitude (Pos - m_Pos);
		// m_SqrSize is a squared radius: a value of 4 means a point counts as inside when it is
		// closer than 2 units.
		return((sqrDistance - m_SqrSize )<0);
	}

	void Update()
	{
		m_Pos = transform.position;
	}

	public void UpdatePos()
	{
		m_Pos = transform.position;
	}
}
