// Stand-ins for small plug-ins and services: InternetReachabilityVerifier (reports NetVerified, or Offline
// when the GAME_OFFLINE environment variable is 1), UnbiasedTime (the machine's clock),
// Google Analytics (inert), the SunShafts image effect (inert), and the namespaces the game imports only.
using System;
using UnityEngine;

/// <summary>The one instance of a plug-in component, made on first use and kept across scenes.</summary>
static class PluginInstance<T> where T : MonoBehaviour
{
	static T instance;
	public static T Get()
	{
		if (instance == null)
		{
			GameObject go = new GameObject(typeof(T).Name);
			UnityEngine.Object.DontDestroyOnLoad(go);
			instance = go.AddComponent<T>();
		}
		return instance;
	}
}

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }
	public static InternetReachabilityVerifier Instance { get { return PluginInstance<InternetReachabilityVerifier>.Get(); } }
	public Status status
	{
		get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? Status.Offline : Status.NetVerified; }
	}
}

public class UnbiasedTime : MonoBehaviour
{
	public static UnbiasedTime Instance { get { return PluginInstance<UnbiasedTime>.Get(); } }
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
