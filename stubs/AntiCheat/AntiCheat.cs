// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat), a small working replacement: the Obscured*
// types behave exactly like the plain types, ObscuredPrefs is a key/value file (its path is the GAME_PREFS
// environment variable, else prefs.txt in the working folder), and the speed-hack detector is inert.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.Storage { }

namespace CodeStage.AntiCheat.Detectors
{
	public class SpeedHackDetector : MonoBehaviour
	{
		public static void StartDetection(Action callback) { }
		public static void StopDetection() { }
	}
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
	{
		[SerializeField] int value;
		public ObscuredInt(int v) { value = v; }
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
		public static implicit operator int(ObscuredInt v) { return v.value; }
		public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v.value + 1); }
		public static ObscuredInt operator --(ObscuredInt v) { return new ObscuredInt(v.value - 1); }
		public bool Equals(ObscuredInt o) { return value == o.value; }
		public override bool Equals(object o) { return o is ObscuredInt ? Equals((ObscuredInt)o) : o is int && (int)o == value; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
	{
		[SerializeField] float value;
		public ObscuredFloat(float v) { value = v; }
		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat(v); }
		public static implicit operator float(ObscuredFloat v) { return v.value; }
		public bool Equals(ObscuredFloat o) { return value.Equals(o.value); }
		public override bool Equals(object o) { return o is ObscuredFloat && Equals((ObscuredFloat)o); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		[SerializeField] bool value;
		public ObscuredBool(bool v) { value = v; }
		public static implicit operator ObscuredBool(bool v) { return new ObscuredBool(v); }
		public static implicit operator bool(ObscuredBool v) { return v.value; }
		public bool Equals(ObscuredBool o) { return value == o.value; }
		public override bool Equals(object o) { return o is ObscuredBool && Equals((ObscuredBool)o); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}

	[Serializable]
	public struct ObscuredVector3 : IEquatable<ObscuredVector3>
	{
		[SerializeField] Vector3 value;
		public ObscuredVector3(Vector3 v) { value = v; }
		public static implicit operator ObscuredVector3(Vector3 v) { return new ObscuredVector3(v); }
		public static implicit operator Vector3(ObscuredVector3 v) { return v.value; }
		public bool Equals(ObscuredVector3 o) { return value == o.value; }
		public override bool Equals(object o) { return o is ObscuredVector3 && Equals((ObscuredVector3)o); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}

	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		[SerializeField] string value;
		ObscuredString() { }
		public ObscuredString(string v) { value = v; }
		public static implicit operator ObscuredString(string v) { return v == null ? null : new ObscuredString(v); }
		public static implicit operator string(ObscuredString v) { return ReferenceEquals(v, null) ? null : v.value; }
		public static bool operator ==(ObscuredString a, ObscuredString b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
			return a.value == b.value;
		}
		public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }
		public bool Equals(ObscuredString o) { return this == o; }
		public override bool Equals(object o) { return o is ObscuredString ? this == (ObscuredString)o : o is string && (string)o == value; }
		public override int GetHashCode() { return value == null ? 0 : value.GetHashCode(); }
		public override string ToString() { return value; }
	}

	public static class ObscuredPrefs
	{
		public static Action onAlterationDetected;
		static Dictionary<string, string> values;
		static string loadedFrom;

		/// <summary>The file the prefs live in: the GAME_PREFS environment variable, else prefs.txt.</summary>
		public static string FilePath { get { return Environment.GetEnvironmentVariable("GAME_PREFS") ?? "prefs.txt"; } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				values = new Dictionary<string, string>();
				loadedFrom = FilePath;
				if (File.Exists(loadedFrom))
					foreach (string line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v; int r;
			return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetBool(string key, bool value) { Values[key] = value ? "1" : "0"; }
		public static bool GetBool(string key, bool defaultValue = false) { string v; return Values.TryGetValue(key, out v) ? v == "1" : defaultValue; }
		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, string> p in Values) b.Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value)).Append('\n');
			File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
		}
	}
}
