using UnityEngine;

/// <summary>
/// One line of the battle status feed or the chat: its text, colour and the time it expires.
/// </summary>
public class StatusText
{
	public string text;
	public float time;
	public Color color;
}
