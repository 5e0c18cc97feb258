using UnityEngine;

/// <summary>
/// The board, drawn with the Blue corner at the bottom.
/// </summary>
public class GameTable : MonoBehaviour
{
    public static GameTable Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Turns the board a quarter clockwise per colour, so the local colour's corner is at the bottom.
    /// </summary>
    public void SetGroundRotation()
    {
        transform.eulerAngles = new Vector3(0, 0, -90 * (int)AllPlayers.Instance.LocalPlayer.PlayerColor);
    }
}
