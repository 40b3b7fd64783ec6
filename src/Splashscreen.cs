/*
 * Holds the two splash texts, one per language, that the main menu switches between.
 */
using UnityEngine;

public class Splashscreen : MonoBehaviour {
	public Transform textRus;
	public Transform textEng;
}
