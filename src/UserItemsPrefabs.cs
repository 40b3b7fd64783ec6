/*
 * Pairs a database item id with the prefab Transform spawned for it.
 */
using UnityEngine;
 
public class UserItemsPrefabs : MonoBehaviour
{
	public int DBid;
	public Transform prefab;
}
