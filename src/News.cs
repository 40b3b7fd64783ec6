/*
 * Marks a news entry with the number the main menu compares against the user's saved news setting.
 */
using UnityEngine;

public class News : MonoBehaviour
{
	public int number;
}
