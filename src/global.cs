/// <summary>
/// The scene singletons, each set by its owner in Awake. They start as null, and callers check them.
/// </summary>
public static class global
{
	public static GameController gameController;
	public static UIMessageBoxController messageBoxController;
	public static UIPanelController panelController;
	public static NetworkController networkController;
	public static AudioController audioController;
}
