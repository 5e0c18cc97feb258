/*
 * Moves a board piece along its wayPoints array and tracks its position with currentWayPointIndex.
 * The Blocked setter invokes a UnityEvent that calls Block or Unblock, and these set the flag and
 * fire animator triggers. Clicking an unblocked token owned by the local player asks TokenMovement
 * to move it. OnMoveEnded reports when the token reaches its final waypoint and then asks
 * RollManager about a bonus roll.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class Token : MonoBehaviour
{
    public WayPoint[] wayPoints;
    [HideInInspector]
    public Animator animator;
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    private Player owner;
    /// <summary>
    /// -1 means the token is not yet on any waypoint; 0 is the first waypoint.
    /// </summary>
    public int currentWayPointIndex = -1;

    public int myIndexInPlayerTokens;

    public TMPro.TextMeshPro tokensNumberOfSameField_TXT;
    private int tokensNumberOfSameField = 1;

    private UnityEvent OnTokenUnblocked, OnTokenBlocked;
    bool blocked = true;
    public Collider2D collider;

    public Vector2 StartPosition { get; private set; }
    public Player Owner
    {
        get { return owner; }
    }
    public bool Blocked
    {
        get { return blocked; }
        set
        {
            blocked = value;
            // The event fires on every set, even when the value does not change. The events are
            // created in Awake, so Blocked must not be set before Awake runs.
            if (!value)
                OnTokenUnblocked.Invoke();
            else
                OnTokenBlocked.Invoke();
        }
    }
    public bool ReachedDestination
    {
        get
        {
            // With 57 waypoints (indices 0–56), index 56 returns true. Any index past the end also
            // counts as arrived.
            if (currentWayPointIndex >= wayPoints.Length - 1)
                return true;
            else
                return false;
        }
    }
    public bool OnUnRemovableIndex
    {
        get
        {
            // This is a fixed list of indices. The starting value of -1 is not in it, so a token
            // that has not entered the board returns false.
            if (currentWayPointIndex == 0 ||
                currentWayPointIndex == 8 ||
                currentWayPointIndex == 13 ||
                currentWayPointIndex == 21 ||
                currentWayPointIndex == 26 ||
                currentWayPointIndex == 34 ||
                currentWayPointIndex == 39 ||
                currentWayPointIndex == 47 ||
                currentWayPointIndex == 51 ||
                currentWayPointIndex == 52 ||
                currentWayPointIndex == 53 ||
                currentWayPointIndex == 54 ||
                currentWayPointIndex == 55 ||
                currentWayPointIndex == 56)
            {
                return true;
            }
            else
                return false;
        }
    }
    void Awake()
    {
        animator = GetComponent<Animator>();
        collider = GetComponent<Collider2D>();
        OnTokenUnblocked = new UnityEvent();
        OnTokenUnblocked.AddListener(Unblock);
        OnTokenBlocked = new UnityEvent();
        OnTokenBlocked.AddListener(Block);
    }
    void Start()
    {
        StartPosition = transform.position;
        foreach (var player in AllPlayers.Instance.Players)
        {
            // The first player whose Tokens contain this token becomes the owner. If no player
            // matches, owner stays null and Unblock never clears the flag.
            if (player.Tokens.ToList().Contains(this))
            {
                owner = player;
                break;
            }
        }

    }
    void OnMouseDown()
    {
        // blocked starts as true, so clicks do nothing until the token is unblocked.
        if (!blocked && owner == AllPlayers.Instance.LocalPlayer)
        {
            MoveToken();
        }
    }
    public void MoveToken()
    {
        TokenMovement.Instance.MakeMove(this);
        // All local tokens are passed to BlockTokens right after the move is requested.
        TokenMovement.Instance.BlockTokens(TokenMovement.Instance.LocalPlayerTokens);
    }
    void Unblock()
    {
        // For tokens of other players the flag stays true and no animation is triggered.
        if (owner == AllPlayers.Instance.LocalPlayer)
        {
            blocked = false;
            animator.SetTrigger("ReadyToMove");
        }
    }
    void Block()
    {
        blocked = true;

        // tokenState defaults to Normal, so a token whose state was never set plays "Idle".
        switch (tokenState)
        {
            case TokenState.Normal:
                animator.SetTrigger("Idle");
                break;

            case TokenState.Small:
                animator.SetTrigger("IdleSmall");
                break;
        }
    }

    public void OnMoveEnded()
    {
        if (ReachedDestination)
        {
            AllPlayers.Instance.LocalPlayer.LocalPlayerComponent.OnTokenReachedDestination(this);
            // Block is called directly, not through the setter, so OnTokenBlocked is not invoked
            // here.
            Block();
        }

       RollManager.Instance.CheckBonusRoll();
    }
   
    public void SetColor(Color color)
    {
        GetComponent<SpriteRenderer>().color = color;
    }

    public enum TokenState { Normal, Small }
    TokenState tokenState;

    public TokenState _TokenState
    {
        get { return tokenState; }
        set
        {
            tokenState = value;

            // Setting the state fires the matching idle trigger even when the state does not
            // change.
            switch (value)
            {
                case TokenState.Normal:
                    animator.SetTrigger("Idle");
                    break;

                case TokenState.Small:
                    animator.SetTrigger("IdleSmall");
                    break;
            }

        }
    }
}
