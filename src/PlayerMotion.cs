/*
 * Stores input in update and turns it into body velocity in applyMotion.
 */
using UnityEngine;

[System.Serializable]
public class PlayerMotion {

    public float Damping;
    public float Velocity;
    private Vector3 Speed;

    private Vector2 LastInputDir;
    private Vector2 CurrentInputDir;

    public void update(bool forceZeroVelocity)
    {
        if (!forceZeroVelocity)
        {
            CurrentInputDir.x = Input.GetAxis("Horizontal");
            CurrentInputDir.y = Input.GetAxis("Vertical");
        }else
        {
            CurrentInputDir = Vector3.zero;
        }
    }

    /// <summary>
    /// Eases each axis toward Velocity times the normalized input by the Damping fraction: Velocity
    /// 10 and Damping .5 go 0, 5, 7.5. Normalizing keeps diagonal moves no faster than straight
    /// ones.
    /// </summary>
    public void applyMotion(Rigidbody2D body)
    {
        Speed = body.velocity;
        Speed.x = Mathf.Lerp(Speed.x, (Velocity * CurrentInputDir.normalized.x), Damping);
        Speed.y = Mathf.Lerp(Speed.y, (Velocity * CurrentInputDir.normalized.y), Damping);
        body.velocity = Speed;
    }
}
