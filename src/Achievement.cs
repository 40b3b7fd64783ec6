/*
 * Inspector-set data for one achievement: two images and a maximum value.
 */
using UnityEngine;

public class Achievement : MonoBehaviour
{
    public Texture2D image;
    public Texture2D emptyImage;
    public int maxValue = 1;
}
