/// <summary>
/// Pairs an ANIM identifier with its animator state path name.
/// </summary>
public class ANIM_DATA
{
	public ANIM id;
	public int hash;
	public string name = string.Empty;
}
