/*
 * Counts this client's tokens as they finish, playing a sound and particle and granting a bonus
 * roll for each; the fourth finished token schedules the local win.
 */
using GameSparks.RT;
using StateMachines;
using UnityEngine;

public class LocalPlayer : MonoBehaviour
{
    Transform localPlayerTokens;
    int localPlayerPeerID;

    int tokensReachedDestination = 0;

    // Start is called before the first frame update
    void Start()
    {
        localPlayerTokens = GameObject.FindGameObjectWithTag("Local Player Tokens").transform;
        localPlayerPeerID = AllPlayers.Instance.LocalPlayer.PeerID;
    }

    public void OnTokenReachedDestination(Token token)
    {
        AudioManager.Instance.Play("Token Reached");
        ParticleManager.Instance.PlayParticle(ParticleTypes.EleminateToken, token.transform.position);
        tokensReachedDestination += 1;
        RollManager.Instance.BonusRoll = true;

        if (tokensReachedDestination >= 4)
        {
            if (GameManager.Instance.GameEnded == false)
            {
                CoroutineHandler.Instance.PlayCoroutineWithTime(() =>
                {
                    // GameEnded is checked again after the 1.2 second delay because the match may
                    // have ended meanwhile, for instance through another player's win packet.
                    if (GameManager.Instance.GameEnded == false)
                    {
                        GameManager.Instance.OnLocalPlayerWin();
                    }
                }, 1.2f);
            }
        }
    }

}
