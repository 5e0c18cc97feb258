/*
 * Asks the server for the friends list once at Start and adds one slot per friend under
 * friendsContent, each set from the friend's id, display name and online flag. Answers to friend
 * requests go out as a server event. Instance is set in Awake so other scripts can reach it, and
 * friendsSlots keeps every slot created.
 */
using System.Collections.Generic;
using GameSparks.Api.Requests;
using UnityEngine;

/// <summary>
/// Fills the friends panel from the server and answers friend requests.
/// </summary>
public class GameFriendsController : MonoBehaviour
{
    public static GameFriendsController Instance;
    public List<FriendSlot> friendsSlots = new List<FriendSlot>();

    [SerializeField] private FriendSlot friendSlotPrefab;
    [SerializeField] private Transform friendsContent;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        LoadFriends();
    }

    private void LoadFriends()
    {
        // On an error nothing is added and the panel stays as it was; Online is compared with
        // true, so a missing value counts as offline.
        new ListGameFriendsRequest().Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.Log("Error Loading Friends...");
                return;
            }

            foreach (var friend in response.Friends)
            {
                // Passing false keeps the prefab's local layout under the content parent; the slot
                // is then activated, so the prefab itself can stay inactive.
                FriendSlot slot = Instantiate(friendSlotPrefab, friendsContent, false);
                slot.gameObject.SetActive(true);
                slot.SetFriend(friend.Id, friend.DisplayName, friend.Online == true);
                friendsSlots.Add(slot);
            }
        });
    }

    public void RespondToFriendRequest(string senderID, bool accept)
    {
        // accept goes out as 1 or 0; a failure is only logged, nothing is shown or retried.
        new LogEventRequest()
            .SetEventKey("RESPOND_FRIEND_REQUEST")
            .SetEventAttribute("sender_id", senderID)
            .SetEventAttribute("accept", accept ? 1 : 0)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.Log("Error Responding To Friend Request...");
                }
            });
    }
}
