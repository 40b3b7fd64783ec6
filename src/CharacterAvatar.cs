/*
 * Shows the current user's skin sprite on this object's Image, but only when the skin index is a
 * valid character and has a sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterAvatar : MonoBehaviour
{
    public Sprite[] avatar;

    void Start()
    {
        int skin = (int)@global.gameController.GetDBUser().GetSkinValue();

        if (skin >= 0 && skin < (int)@global.gameController.GetMaxCharacters())
        {
            if (skin < avatar.Length)
            {
                GetComponent<Image>().sprite = avatar[skin];
            }
        }
    }
}
