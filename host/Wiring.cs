// Helpers that build scene objects in code: what the Unity editor would have saved in a scene or prefab.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Wiring
	{
		public static GameObject Obj(string name, Transform parent = null, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			if (!active) go.SetActive(false);
			return go;
		}

		public static RectTransform UI(string name, Transform parent, bool active = true)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			if (!active) go.SetActive(false);
			return (RectTransform)go.transform;
		}

		public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
		{
			RectTransform rt = UI(name, parent, true);
			T c = rt.gameObject.AddComponent<T>();
			if (!active) rt.gameObject.SetActive(false);
			return c;
		}

		/// <summary>A static label: a Text that shows the translation of a localization key.</summary>
		public static Text Label(Transform parent, string key)
		{
			Text t = Add<Text>(key, parent);
			t.gameObject.AddComponent<UILocalizedText>().localizedText = key;
			return t;
		}

		/// <summary>A message box: its labels, then its component.</summary>
		public static T Dialog<T>(string name, Transform parent, params string[] labels) where T : UIMessageBox
		{
			RectTransform rt = UI(name, parent);
			foreach (string key in labels) Label(rt, key);
			return rt.gameObject.AddComponent<T>();
		}

		/// <summary>A message box with its references filled, as the controller holds it.</summary>
		public static RectTransform Box<T>(string name, Transform parent, params string[] labels) where T : UIMessageBox
		{
			return (RectTransform)Fill(Dialog<T>(name, parent, labels)).transform;
		}

		static bool IsAsset(Type t)
		{
			return t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(AudioClip) || t == typeof(Material)
				|| t == typeof(Font) || t == typeof(GUISkin) || t == typeof(AnimationClip);
		}

		static bool IsEngineComponent(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		}

		/// <summary>
		/// Gives each unset serialized reference of a component a fresh object of its type: engine
		/// components and game objects as children named after the field, art as blank placeholders,
		/// arrays of the lengths given (as "field", length pairs).
		/// </summary>
		public static T Fill<T>(T c, params object[] lengths) where T : Component
		{
			Dictionary<string, int> sizes = new Dictionary<string, int>();
			for (int i = 0; i + 1 < lengths.Length; i += 2) sizes[(string)lengths[i]] = (int)lengths[i + 1];
			for (Type t = c.GetType(); t != null && t.Namespace == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					Type ft = f.FieldType;
					if (ft.IsArray)
					{
						Array a = (Array)f.GetValue(c);
						int n;
						if ((a == null || a.Length == 0) && sizes.TryGetValue(f.Name, out n))
						{
							Array arr = Array.CreateInstance(ft.GetElementType(), n);
							for (int i = 0; i < n; i++) arr.SetValue(Make(ft.GetElementType(), f.Name + i, c.transform), i);
							f.SetValue(c, arr);
						}
						continue;
					}
					if (f.GetValue(c) as UnityEngine.Object != null) continue;
					object made = Make(ft, f.Name, c.transform);
					if (made != null) f.SetValue(c, made);
				}
			return c;
		}

		static object Make(Type ft, string name, Transform parent)
		{
			if (IsAsset(ft)) { UnityEngine.Object o = (UnityEngine.Object)Activator.CreateInstance(ft); o.name = name; return o; }
			if (ft == typeof(GameObject)) return UI(name, parent).gameObject;
			if (ft == typeof(Transform) || ft == typeof(RectTransform)) return UI(name, parent);
			if (ft == typeof(InputField))
			{
				InputField input = UI(name, parent).gameObject.AddComponent<InputField>();
				input.textComponent = Add<Text>("Text", input.transform);
				return input;
			}
			if (IsEngineComponent(ft)) return UI(name, parent).gameObject.AddComponent(ft);
			return null;
		}

		/// <summary>Turns a hierarchy into a prefab: an asset that never runs and is only copied.</summary>
		public static GameObject Prefab(GameObject go)
		{
			Engine.MakeAsset(go);
			return go;
		}
	}
}
