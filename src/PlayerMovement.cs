using UnityEngine;

//Le RequireComponement ajoutera automatiquement les composants si non existant
//En plus du composant demander à l’ajout du scpit
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerMovement : MonoBehaviour
{   private Rigidbody2D Body;
    private Vector2 Speed;

    public float Damping;
    public float Velocity;

    private Vector2 CurrentInputDir;

    void Start()
    {
        Body = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        CurrentInputDir.x = Input.GetAxis("Horizontal");
        CurrentInputDir.y = Input.GetAxis("Vertical");
    }

    void FixedUpdate()
    {
        // Eases Speed toward the normalized input times Velocity by Damping, as PlayerMotion does.
        Speed = Vector2.Lerp(Speed, CurrentInputDir.normalized * Velocity, Damping);
        Body.MovePosition(Body.position + Speed * Time.fixedDeltaTime);
    }
}
