using UnityEngine;

/// <summary>
/// A patrol point of the arena; bots walk between them.
/// </summary>
public class Waypoint : MonoBehaviour
{
}
