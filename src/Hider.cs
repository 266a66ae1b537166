using UnityEngine;

/// <summary>
/// Component that RRPreloadedManager strips from preloaded copies. The code uses no member.
/// </summary>
public class Hider : MonoBehaviour
{
}
