using UnityEngine;

public class DrawGuizmoCube : MonoBehaviour {
	public Color32 _Color = Color.white;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnDrawGizmos()
	{
		Gizmos.color = _Color;
		// Draws the wire box with localScale as its size, so it matches only while the parent adds
		// no scale.
		Gizmos.DrawWireCube(this.transform.position, this.transform.localScale);
	}
}
