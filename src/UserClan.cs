/*
 * Plain data for a clan: id, name, date and author text, kill, death and experience totals, and
 * closed and private flags. Only the id is obscured.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserClan
{
    public ObscuredString id = string.Empty;
    public string name = string.Empty;
    public string date = string.Empty;
    public string author = string.Empty;
    public int kills = 0;
    public int deaths = 0;
    public int exp = 0;
    public bool closed = false;
    public bool isPrivate = false;
}
