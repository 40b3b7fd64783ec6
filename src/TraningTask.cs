 /// <summary>
 /// Describes one training task: its kind, its title and whether its message shows.
 /// </summary>
 public class TraningTask {
	public TRANING_TASK type; 
	public string title = string.Empty;
	public bool messageShow = false;
}
