/*
 * Turns the attached sprite on or off each frame by matching the player's vertical input against
 * m_State. The sprite stays off while the player's teleport is activated.
 */
using UnityEngine;
/// <summary>
/// min shows on negative vertical input, med on exactly zero, max on positive.
/// </summary>
public enum ReactorState
{
    min,
    med,
    max
};

public class Reactor : MonoBehaviour {

    public ReactorState m_State;

    SpriteRenderer m_Sprite;
    public Player m_Player;

	// Use this for initialization
	void Start () {
        // The object needs a SpriteRenderer, and Start must run before Update reads it.
        m_Sprite = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        // Checked first, so the sprite hides during teleport aiming whatever the input.
        if(m_Player.Teleport.isTeleportActivated())
        {
            m_Sprite.enabled = false;
        }
        else
        {
            // med needs exactly 0, so any nonzero reading, e.g. 0.05, hides a med reactor and
            // shows neither of the others unless its sign matches.
            float value = Input.GetAxis("Vertical");

            switch (m_State)
            {
                case ReactorState.min:
                {
                        if (value < 0)
                        {
                            // The enabled checks only avoid reassigning an unchanged value.
                            if (!m_Sprite.enabled)
                            {
                                m_Sprite.enabled = true;
                            }
                        }
                        else
                        {
                            if (m_Sprite.enabled)
                            {
                                m_Sprite.enabled = false;
                            }
                        }
                        break;
                    }

                case ReactorState.med:
                    {
                        if (value == 0)
                        {
                            if (!m_Sprite.enabled)
                            {
                                m_Sprite.enabled = true;
                            }
                        }
                        else
                        {
                            if (m_Sprite.enabled)
                            {
                                m_Sprite.enabled = false;
                            }
                        }
                        break;
                    }

                case ReactorState.max:
                    {
                        if (value > 0)
                        {
                            if (!m_Sprite.enabled)
                            {
                                m_Sprite.enabled = true;
                            }
                        }
                        else
                        {
                            if (m_Sprite.enabled)
                            {
                                m_Sprite.enabled = false;
                            }
                        }
                        break;
                    }
            }
            
        }
	}
}
