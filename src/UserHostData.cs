/*
 * Plain data holder for one listed room: its RoomInfo and result state, a level limit, a hash, a
 * fake flag, and ready-made display strings that start empty rather than null.
 */
using System;

public class UserHostData
{
    public bool abilitiesEnabled;
    public DateTime dateTime;
    public int levelLimit;
    public int hash;
    public MyConnectionState result;
    public RoomInfo room;
    public bool isFake;
    public string roomNameText = string.Empty;
    public string arenaNameText = string.Empty;
    public string playerCountText = string.Empty;
    public string gameModeText = string.Empty;
    public string version = string.Empty;
    public string password = string.Empty;
    public string arena = string.Empty;
}
