/*
 * Plain data for one clan member. The id, social id, status and creator flag are obscured, while
 * the nickname and stats are plain.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserInClan
{
    public ObscuredString id = string.Empty;
    public string nickname = string.Empty;
    public ObscuredString socialId = string.Empty;
    public int kills = 0;
    public int deaths = 0;
    public int exp = 0;
    public ObscuredInt status = 0;
    public ObscuredBool isCreator = false;
}
