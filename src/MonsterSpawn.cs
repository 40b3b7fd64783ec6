/*
 * Declares a MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;
using RootMotion.FinalIK;
using Inventory;

public class MonsterSpawn : MonoBehaviour
{

}
