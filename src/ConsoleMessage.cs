/*
 * Holds one console entry: its text, stack text and display color.
 */
using UnityEngine;

public class ConsoleMessage 
{
	public string text				= string.Empty;
	public string stackText			= string.Empty;
	public Color color				= Color.white;		
}
