/*
 * For each player in AllPlayers, makes a parent object named after its colour and fills it with
 * four tokens made from the prefab, each placed on a child of that colour's base, with that
 * colour's sprite and an index 0 to 3. PlayerColor must already be set, or every player gets
 * Blue's base and sprite.
 */
using UnityEngine;

/// <summary>
/// Gives each player its four tokens at its colour's base.
/// </summary>
public class TokenSpawner : MonoBehaviour
{
    public static TokenSpawner Instance;

    [SerializeField] private GameObject tokenPrefab;
    /// <summary>
    /// One base per colour, each with four children where the tokens wait.
    /// </summary>
    [SerializeField] private Transform[] bases;
    [SerializeField] private Sprite[] tokenSprites;

    private void Awake()
    {
        Instance = this;
    }

    public void SpawnTokens()
    {
        foreach (Player player in AllPlayers.Instance.Players)
        {
            GameObject tokensParent = new GameObject(player.PlayerColor + " Tokens");
            tokensParent.transform.SetParent(transform);
            if (player.IsLocalPlayer)
            {
                tokensParent.tag = "Local Player Tokens";
            }

            // Colour value indexes both arrays: Yellow (2) uses bases[2] and tokenSprites[2]; each
            // base needs at least four children.
            Transform playerBase = bases[(int)player.PlayerColor];
            for (int i = 0; i < 4; i++)
            {
                GameObject token = Instantiate(tokenPrefab, playerBase.GetChild(i).position, Quaternion.identity);
                token.transform.SetParent(tokensParent.transform);
                token.GetComponent<SpriteRenderer>().sprite = tokenSprites[(int)player.PlayerColor];
                token.GetComponent<Token>().myIndexInPlayerTokens = i;
            }
            // The player keeps its tokens' parent for later lookups.
            player.TokensParent = tokensParent;
        }
    }
}
