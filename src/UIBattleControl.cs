/*
 * Switches this object's Image between a default and a highlight sprite. Calls to SetHighlighted
 * made before Start caches the Image are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIBattleControl : MonoBehaviour
{
    public Sprite defaultImage;
    public Sprite highlightImage;

    private Image image;

    private void Start()
    {
        image = GetComponent<Image>();
        image.sprite = defaultImage;
    }

    public void SetHighlighted(bool state)
    {
        if (image != null)
        {
            image.sprite = state ? highlightImage : defaultImage;
        }
    }
}
