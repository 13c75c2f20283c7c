/*
 * Abstract base for gear weapons. Subclasses implement Shooting and StopShoot and use the shared
 * auto-fire and firing flags, while Show toggles the sprite renderer and remove destroys the
 * object.
 */
using UnityEngine;

public abstract class GearWeap : MonoBehaviour {
	[SerializeField]
	protected bool m_AutoFire;
	protected bool m_Firing;
	[SerializeField]
	protected int m_level;
	// Use this for initialization
	void Start () {
	
	}

	public abstract void Shooting ();
	public abstract void StopShoot ();
	// Update is called once per frame
	void Update () {
		
	}

	public bool AutoFire()
	{
		return m_AutoFire;
	}

	public void Show(bool show){
		gameObject.GetComponent<SpriteRenderer> ().enabled = show;
	}
	public int getLevel()
	{
		return m_level;
	}

	public void remove(){
		Destroy (gameObject);
	}

}
