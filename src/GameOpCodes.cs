/*
 * Integer message codes for GameSparks real-time packets; GameManager sends PLAYER_TURN_CHANGE and
 * ALL_TOKENS_REACHED_DESTINATION with them. Values must stay distinct so message kinds can be told
 * apart.
 */
using UnityEngine;

public class GameOpCodes : MonoBehaviour
{
    public const int SEND_TOKEN_DATA = 1;
    public const int PLAYER_TURN_CHANGE = 2;
    public const int ALL_TOKENS_REACHED_DESTINATION = 3;
    public const int PLAYER_LEAVE_MATCH = 4;
    public const int SEND_BET = 5;
    public const int SEND_ONE_TOKEN = 6;
    public const int BONUS_ROLL = 7;
    public const int CURRENT_ROLL = 8;
    public const int SEND_EMOJI = 9;
    public const int NOTIFY_LEFT_PLAYER = 10;
    public const int SEND_REQUEST_TO_CONNECTED_PLAYERS = 11;
    public const int SEND_IM_CONNECTED = 12;
    public const int APPLICATION_PAUSED = 13;
}
