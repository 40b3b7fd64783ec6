// Stand-ins for small plug-ins and services: InternetReachabilityVerifier (reports NetVerified, or Offline
// when the GAME_OFFLINE environment variable is 1), UnbiasedTime (the machine's clock),
// Google Analytics (inert), the SunShafts image effect (inert), and the namespaces the game imports only.
using System;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }
	static InternetReachabilityVerifier instance;
	public static InternetReachabilityVerifier Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("InternetReachabilityVerifier");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<InternetReachabilityVerifier>();
			}
			return instance;
		}
	}
	void Awake() { if (instance == null) instance = this; }
	public Status status
	{
		get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? Status.Offline : Status.NetVerified; }
	}
}

public class UnbiasedTime : MonoBehaviour
{
	static UnbiasedTime instance;
	public static UnbiasedTime Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("UnbiasedTime");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<UnbiasedTime>();
			}
			return instance;
		}
	}
	void Awake() { if (instance == null) instance = this; }
	public DateTime Now() { return DateTime.Now; }
}

public class GoogleAnalyticsClient
{
	public void SendEventHit(string category, string action, string label, int value) { }
	public void SendScreenHit(string name) { }
}
public static class GoogleAnalytics { public static GoogleAnalyticsClient Client = new GoogleAnalyticsClient(); }

namespace UnityStandardAssets.ImageEffects { public class SunShafts : MonoBehaviour { } }
namespace Facebook.Unity { }
namespace RootMotion.FinalIK { }
namespace Inventory { }
namespace Boomlagoon.JSON { }
