/*
 * Holds jump settings for a character motor: tunable heights and perpendicular amounts, plus
 * runtime state fields marked NonSerialized so serialization skips them.
 */
using UnityEngine;

internal class CharacterMotorJumping
{
	public bool enabled = true;
	public float baseHeight = 1f;
	public float extraHeight = 0.5f;
	public float perpAmount;
	public float steepPerpAmount = 0.5f;

	/// <summary>
	/// Fields from here on are per-jump runtime state rather than tuning values.
	/// </summary>
	[System.NonSerialized]
	public bool jumping;

	[System.NonSerialized]
	public bool holdingJumpButton;

	[System.NonSerialized]
	public float lastButtonDownTime = -100.0f;

	[System.NonSerialized]
	public Vector3 jumpDir = Vector3.up;

	[System.NonSerialized]
	public float lastStartTime;
}
