/*
 * Component holding one inspector-assignable Transform in its public prefab field.
 */
using UnityEngine;

public class PlayersPrefabs : MonoBehaviour
{
    public Transform prefab;
}
