/*
 * Adds nothing to BaseTab beyond an empty public constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabSingleplayer : BaseTab
{
    public TabSingleplayer()
    {
    }
}
