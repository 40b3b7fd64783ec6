/*
 * Holds one player's scoreboard entry: name and database id as obscured strings, kills, deaths,
 * money, ping, team and flags. GetTeamColor returns red or blue for those teams and cyan for any
 * other.
 */
using UnityEngine;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;

public class STATS_DATA
{
	public ObscuredString name = string.Empty;
	public ObscuredString dbId = string.Empty;
	public int kills = 0;
	public int deaths = 0;
	public int photonId = 0;
	public int money = 0;
	public int ping = 0;
	public TEAM team = TEAM.RED;
	public bool vip = false;
	public Texture2D userIcon = null;
	public bool chatBanned = false;

	public Color GetTeamColor()
    {
        if (team == TEAM.RED)
        {
            return Color.red;
        }
        else if (team == TEAM.BLUE)
        {
            return Color.blue;
        }
        return Color.cyan;
    }
}
