/*
 * Holds the texts and images of one rating-table row, for other code to fill in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRatingRow : MonoBehaviour {
    public Text nick;
    public Text exp;
    public Text kills;
    public Text deaths;
    public Text kd;
    public Text realPlayersKills;
    public Image background;
    public Image vip;
}
