/*
 * Holds seven icon values as ObscuredString fields from the anti-cheat library, each starting as
 * an empty string, with no behaviour of its own.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class IconPreferences : MonoBehaviour
{
    public ObscuredString mainIcon = string.Empty;
    public ObscuredString gameIcon = string.Empty;
    public ObscuredString envIcon = string.Empty;
    public ObscuredString userGoogleIcon = string.Empty;
    public ObscuredString userIcon = string.Empty;
    public ObscuredString userGoogleAuthIcon = string.Empty;
    public ObscuredString userGoogleSocialIcon = string.Empty;
}
