using UnityEngine;

public class Rotate : MonoBehaviour {

    [SerializeField]
    Vector3 m_Speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Uses the custom delta, so the rotation slows down together with the game's time scale.
        this.gameObject.transform.Rotate(m_Speed * CustomDelta.INSTANCE.GetDeltaTime());
    }

    /// <summary>
    /// Undoes Error seconds of rotation at m_Speed, for example to cancel a frame that was applied
    /// too long.
    /// </summary>
    public void CorrectError(float Error)
    {
        this.transform.Rotate(m_Speed * -Error);
    }
}
