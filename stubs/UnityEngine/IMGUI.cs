// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI, inert (nothing is drawn and no
// button is ever pressed).
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout }

	public class GUISkin : Object { }
	public class GUIStyleState { public Color textColor { get; set; } }
	public class GUIStyle
	{
		public GUIStyleState normal { get; } = new GUIStyleState();
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		/// <summary>
		/// The style name is ignored and a default style is returned. Unity looks the name up in
		/// the current skin.
		/// </summary>
		public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
	}
	public sealed class GUILayoutOption { }
	public class Event
	{
		public static Event current { get; } = new Event();
		public Vector2 mousePosition { get; set; }
		public EventType type { get; set; } = EventType.Layout;
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin { get; set; }
		public static bool enabled { get; set; } = true;
		public static Color color { get; set; }
		public static int depth { get; set; }
		public static void Label(Rect r, string text) { }
		public static void Label(Rect r, string text, GUIStyle style) { }
		/// <summary>
		/// The window function is never called here, so nothing inside a window runs. Unity calls
		/// it to build the window.
		/// </summary>
		public static Rect Window(int id, Rect r, WindowFunction func, string text) { return r; }
		public static Rect Window(int id, Rect r, WindowFunction func, string text, GUIStyle style) { return r; }
		public static bool Button(Rect r, string text) { return false; }
		public static void DrawTexture(Rect r, Texture image) { }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend, float aspect) { }
		public static void Box(Rect r, Texture image) { }
		public static void BringWindowToFront(int id) { }
		public static void FocusControl(string name) { }
		public static void FocusWindow(int id) { }
	}

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void BeginHorizontal(string style, params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static bool Button(string text, params GUILayoutOption[] o) { return false; }
		public static bool Button(Texture image, params GUILayoutOption[] o) { return false; }
		public static void Label(string text, params GUILayoutOption[] o) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { }
		public static void Box(string text, params GUILayoutOption[] o) { }
		public static void Box(Texture image, params GUILayoutOption[] o) { }
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] o) { return pos; }
		public static void EndScrollView() { }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return value; }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] o) { return text; }
		public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] o) { return value; }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
	}

	public static class GUILayoutUtility { public static Rect GetLastRect() { return new Rect(0, 0, 1, 1); } }
}
