/*
 * Declares a MonoBehaviour component type with no fields or behaviour.
 */
using UnityEngine;

public class TokenCorner : MonoBehaviour
{
}
