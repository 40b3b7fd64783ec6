/*
 * Unity component holding a response string and an anti-cheat obscured API URL.
 */
using CodeStage.AntiCheat.ObscuredTypes; 
using UnityEngine; 

public class AJRequests : MonoBehaviour 
{
    public string respons; 
    public ObscuredString ApiURL = string.Empty;
}
