using UnityEngine;

public class EnnemyBase : MonoBehaviour
{

    [SerializeField] float m_Speed = 2;
    Ennemy m_EnnemyComp;
    [SerializeField] bool m_Move = true;

    // Start is called before the first frame update
    void Start()
    {
        m_EnnemyComp = GetComponent<Ennemy>();
    }

    // Update is called once per frame
    void Update()
    {
        // Moves straight down at m_Speed units per second of game time.
        if(m_Move)
        {
            transform.position = transform.position + new Vector3(0, -1, 0) * m_Speed * CustomDelta.INSTANCE.GetDeltaTime();
        }

        // Death is polled each frame; this object explodes and is destroyed on the frame HP
        // reaches 0.
        if (m_EnnemyComp.GetJustDied())
        {
            m_EnnemyComp.Explode();
            Destroy(gameObject);
        }
    }
}
