/*
 * Records one sound event's position, time, radius and emitting player.
 */
using UnityEngine;

public class VirtualSound
{
    public Vector3 position;
	public float time;
	public float radius;
    public MonoPlayer owner;
    public bool ownerIsPlayer = false;
}
