/*
 * Moves a Rigidbody2D from the movement axes: Update samples input and FixedUpdate steers the
 * velocity toward it.
 */
using UnityEngine;

[System.Serializable]
public class TargetMotion{
	Vector3 Speed;
	Vector2 CurrentInputDir;
	public float Damping;
	public float Velocity;

	public void update() {
		CurrentInputDir.x = Input.GetAxis ("Horizontal");
		CurrentInputDir.y = Input.GetAxis ("Vertical");
	}

	public void applyMotion(Rigidbody2D body) {

		Speed = body.velocity;
		// Damping is the Lerp fraction per physics step; e.g. 0.5 from 0 toward 4 gives 2. With no
		// input the normalized direction is zero, easing the body to rest.
		Speed.x = Mathf.Lerp(Speed.x, Velocity * CurrentInputDir.normalized.x, Damping);
		Speed.y = Mathf.Lerp(Speed.y, Velocity * CurrentInputDir.normalized.y, Damping);
		Speed.z = 0;

		body.velocity = Speed;
	}
}

[RequireComponent(typeof(Rigidbody2D))]
public class TeleportTarget : MonoBehaviour {

	Rigidbody2D Body;
	public TargetMotion Motion;
		
	// Use this for initialization
	void Start () {
		Body = this.GetComponent<Rigidbody2D> ();
	}
	
	// Update is called once per frame
	void Update () {
		Motion.update ();
	}

	void FixedUpdate () {
		Motion.applyMotion (Body);
	}
}
