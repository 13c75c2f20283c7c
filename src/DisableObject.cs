using UnityEngine;

public class DisableObject : MonoBehaviour 
{
	public GameObject ObjToDisable;
	// Use this for initialization
	void	 Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Destroys the referenced object instead of disabling it.
	/// </summary>
	public void Destroy()
	{
		Destroy( ObjToDisable );
	}

}
