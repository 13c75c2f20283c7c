/*
 * Tracks lives and the death cycle for Player. SetDead moves from NONE to WaitRespawn; Update
 * counts m_RespawnTime down and calls Respawn, which enters Invulnerable; once m_InvulTime runs
 * out, InvulFinished returns to NONE. start must be called with the player before any other
 * method.
 */
using UnityEngine;
public enum DeathState
{
    NONE,
    WaitRespawn,
    Invulnerable
};

[System.Serializable]
public class PlayerDeathManager
{
    DeathState m_State = DeathState.NONE;

    public GameObject m_DeathSprite;

    public GameObject[] m_ImagesLives;
    public float m_RespawnTime = 5f;
    public float m_InvulTime = 5f;
    public float m_InvulBlinkDelay = .2f;
    private float m_CurInvulBlinkDelayLeft;

    bool m_ShowPlayer = true;

    Player m_Player;
    Transform m_PlayerSpritePos;
    float m_CurRespawnTime;
    float m_CurInvulTime;

    bool m_CanTp = true;
    public bool m_DebugInvul = false;

    public int m_LifeLeft = 3;

    public void start(Player player)
    {
        m_Player = player;
        m_PlayerSpritePos = m_Player.m_SpriteShip.transform;
        m_CurRespawnTime = m_RespawnTime;
        m_CurInvulTime = m_InvulTime;
    }

    public void AddLife()
    {
        // Capped at 3: with 2 lives left, icon 2 is shown and the count becomes 3.
        if(m_LifeLeft < 3)
        {
            m_ImagesLives[m_LifeLeft].SetActive(true);
            m_LifeLeft++;
        }
    }

    
    /// <summary>
    /// Ignored while m_DebugInvul is set or while a death or invulnerability is already in
    /// progress. Lives drop before the icon is hidden, so 3 becomes 2 and hides m_ImagesLives[2];
    /// reaching 0 sets the game over state.
    /// </summary>
    public void SetDead()
    {
        if(m_DebugInvul)
        {
            return;
        }
        if (m_State != DeathState.WaitRespawn && m_State != DeathState.Invulnerable)
        {
            m_LifeLeft--;
            m_ImagesLives[m_LifeLeft].SetActive(false);
            m_CanTp = false;
            GameObject go = GameObject.Instantiate(m_DeathSprite);
            go.transform.position = m_PlayerSpritePos.position;
            m_CurRespawnTime = m_RespawnTime;
            m_State = DeathState.WaitRespawn;
            m_Player.WaponManager.update(false);
            m_Player.Show(false);
            m_Player.SetCollide(false);
            m_Player.transform.position = GameData.INSTANCE.m_PlayerDeathPos.position;
            m_Player.Teleport.CancelTP();
            
            if (m_LifeLeft == 0)
            {
                GameStateManager.getIstance().setGameState(GameStateManager.GameState.GAME_OVER);

            }
        }
    }

    public void Respawn()
    {
        m_CanTp = true;
        SetInvul(m_InvulTime);
        m_Player.Show(true);
        m_Player.SetCollide(true);
        m_Player.transform.position = GameData.INSTANCE.m_PlayerSpawns[0].position;
        m_Player.Teleport.ResetPos();
    }

    public void InvulFinished()
    {
        m_State = DeathState.NONE;
        m_Player.SetInvulnerable(false);
        m_Player.Show(true);
        m_ShowPlayer = true;
    }

    public void SetInvul(float time)
    {
        m_State = DeathState.Invulnerable;
        m_CurInvulTime = time;
        m_Player.SetInvulnerable(true);
    }

    public void Update()
    {
        switch(m_State)
        {
            case DeathState.WaitRespawn:
                {
                    m_CurRespawnTime -= CustomDelta.INSTANCE.GetDeltaTime();
                    if(m_CurRespawnTime <= 0)
                    {
                        Respawn();
                    }
                    break;
                }
            case DeathState.Invulnerable:
                {
                    // Visibility flips every m_InvulBlinkDelay seconds, about 25 flips for 5 s at
                    // .2 s. SetInvul does not reset the remaining delay, and InvulFinished shows
                    // the player at the end whatever the last flip was.
                    m_CurInvulBlinkDelayLeft -= CustomDelta.INSTANCE.GetDeltaTime();
                    if(m_CurInvulBlinkDelayLeft <= 0)
                    {
                        m_CurInvulBlinkDelayLeft = m_InvulBlinkDelay;
                        m_ShowPlayer = !m_ShowPlayer;
                        m_Player.Show(m_ShowPlayer);
                    }

                    m_CurInvulTime -= CustomDelta.INSTANCE.GetDeltaTime();
                    if(m_CurInvulTime <= 0)
                    {
                        InvulFinished();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Only the respawn wait blocks input; an invulnerable player can still move and shoot.
    /// </summary>
    public bool PlayerCanInteract()
    {
        return m_State != DeathState.WaitRespawn;
    }

    public bool CanTp()
    {
        return m_CanTp;
    }

}
