/*
 * Holds preview art for a character; the lookup ignores its id and returns WARRIOR, and IsPaid
 * always returns false.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SelectCharacter : MonoBehaviour
{
	public CHARACTER type;
	public Texture2D preview;
	public Sprite previewSprite;
	public Sprite previewSilhouette;

	public static CHARACTER GetCharacterById(int id)
	{
		return CHARACTER.WARRIOR;
	}

	public ObscuredBool IsPaid()
	{
		return false;
	}
}
