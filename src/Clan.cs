/*
 * Plain data record for one clan. Every property, kills and deaths included, is a string with no
 * parsing or checks.
 */
using UnityEngine;
using Parse;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

public class Clan
{
    public string id { get; set; }
    public string name { get; set; }
    public string date { get; set; }
    public string lider { get; set; }
    public string image { get; set; }
    public string ystav { get; set; }
    public string kills { get; set; }
    public string deaths { get; set; }
    public string opit { get; set; }
    public string kolusers { get; set; }
}
