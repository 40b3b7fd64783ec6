/*
 * Holds sliding settings for a character motor: speed and control factors.
 */
using UnityEngine;

internal class CharacterMotorSliding
{
	public bool enabled = true;

	public float slidingSpeed = 15.0f;

	public float sidewaysControl = 1f;

	public float speedControl = 0.4f;
}
