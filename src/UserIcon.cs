/*
 * Component holding a texture array and its icon category, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserIcon : MonoBehaviour
{
    public Texture2D[] textures;
    public ICON_CATEGORY category;
}
