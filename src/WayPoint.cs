using UnityEngine;

/// <summary>
/// One point of a colour's path; a token stands on its position.
/// </summary>
public class WayPoint : MonoBehaviour
{
}
