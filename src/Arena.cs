/*
 * Holds per-arena settings set in the editor and builds the localization key for the arena's
 * display name from the object's name.
 */
using UnityEngine;

public class Arena : MonoBehaviour
{
	public Texture2D previewTexture;
    public Sprite previewImage;
	public int maxPlayers = 8;
    public DIFFICULT difficult = DIFFICULT.MEDIUM;

    public string GetLocalizedName()
    {
        return LocalizationController.GetText("Arena." + name);
    }

    public int GetMaxPlayers()
    {
        return maxPlayers;
    }
}
