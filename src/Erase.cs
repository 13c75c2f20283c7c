/*
 * Removes the GameObject holding this component whenever DestroyIt is called.
 */
using UnityEngine;

public class Erase : MonoBehaviour
{
	public void DestroyIt()
	{
		// Unity destroys the object at the end of the current frame.
		Destroy(this.gameObject);
	}
}
