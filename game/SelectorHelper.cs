using UnityEngine;

/// <summary>
/// Marks a token's selector child, which Piece1 shows while the token can move.
/// </summary>
public class SelectorHelper : MonoBehaviour
{
}
