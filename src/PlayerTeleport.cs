/*
 * Runs the player's hold-and-release teleport. Player calls start once, then update with its body
 * every frame. Holding Fire1 slows game time through CustomDelta, shows the Destination renderer
 * and drains energy. Releasing Fire1 moves the body to Destination, spawns a vanish effect and
 * hides the player. Energy refills whenever the button is not held.
 */
using UnityEngine;

[System.Serializable]
public class PlayerTeleport  {

	public float CurrentNRG;
	public float NRGMax;
	public float NRGReloadRate;
	public float NRGUseRate;
	public float TimeScale;
	bool TeleportActivated;
	bool TeleportPossible;

    public GameObject m_TpDisapearSprite;
    public Transform Destination;
    Renderer TargetRenderer;

    Player m_Player;

    bool m_Touched;

    public bool m_TeleportedLastFrame;

	public void start(Player pl) {
		TargetRenderer = Destination.GetComponent<Renderer>();
		TargetRenderer.enabled = false;
        CurrentNRG = NRGMax;
        m_Player = pl;
	}

	public void update(Rigidbody2D playerBody) {

        float scale = 1f;

        // TeleportPossible here still holds last frame's value, because it is recomputed below, so
        // the slowdown begins one frame after energy allows it.
        if (Input.GetButton("Fire1"))
		{
			if(TeleportPossible) {
				scale = TimeScale;
			}

            if(!TeleportActivated) {
                initTeleport(playerBody);
            }

			TeleportActivated = true;
		}
		else 
		{
			// Runs before TeleportActivated is cleared, so tryTeleport still sees that the button
			// was held up to this frame.
			if(Input.GetButtonUp("Fire1")) {
                tryTeleport(playerBody);
			}

			TeleportActivated = false;
            CustomDelta.INSTANCE.SetTimeScale(1.0f);
		}
		
		TeleportPossible = CurrentNRG > 0;

        if (TeleportActivated && TeleportPossible) {
            TargetRenderer.enabled = true;
        }
        else
        {
            TargetRenderer.enabled = false;
        }

		CustomDelta.INSTANCE.SetTimeScale (scale);

		updateEnergie();
	}

	/// <summary>
	/// Uses unscaled delta so drain and refill ignore any time scale. Energy can pass 0 or NRGMax
	/// by one step and is clamped on the next frame; e.g. NRGUseRate 2 empties 1 energy in 0.5 s.
	/// </summary>
	void updateEnergie() {
		if(TeleportActivated) {
			if(CurrentNRG > 0) {
				CurrentNRG -= NRGUseRate * Time.unscaledDeltaTime;
			}
			else {
				CurrentNRG = 0;
			}
		}
		else {
			if(CurrentNRG < NRGMax) {
				CurrentNRG += NRGReloadRate * Time.unscaledDeltaTime;
			}
			else {
				CurrentNRG = NRGMax;
			}
		}
	}

	void tryTeleport(Rigidbody2D playerBody) {
		
		if(!TeleportPossible || !TeleportActivated) {
			return;
		}

        playerBody.velocity = Vector3.zero;

        GameObject ps = GameObject.Instantiate(m_TpDisapearSprite);
        ps.transform.position = playerBody.transform.position;

        if (Destination.position.y <= GameData.INSTANCE.m_MapBorder[2].transform.position.y)
        {
            //Player just about to teleport outside colliders, set teleport destination inside the map
            Vector3 pos = Destination.position;
            pos.y = GameData.INSTANCE.m_MapBorder[2].transform.position.y + 0.5f;
            Destination.position = pos;
        }

        // Made kinematic before the move so physics forces stop acting on the body.
        playerBody.isKinematic = true;
        playerBody.position = Destination.position;

        m_Player.DeathManager.m_DebugInvul = true;

        m_TeleportedLastFrame = true;

        m_Player.Show(false);
    }

	public void initTeleport(Rigidbody2D playerBody) {
		Destination.transform.position = playerBody.transform.position;
	}

	public bool isTeleportActivated() {
		return TeleportActivated;
	}

	public void CancelTP() {
		TeleportActivated = false;
		CustomDelta.INSTANCE.SetTimeScale (1.0f);
	}

	public void ResetPos() {
		Destination.transform.position = m_Player.transform.position;
	}

	public bool CanTeleport() {
		return TeleportActivated && TeleportPossible;
	}

}
