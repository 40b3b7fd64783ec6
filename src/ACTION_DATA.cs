/*
 * Describes one character action: its animation, trigger keys, reach, stamina cost and how its
 * hits behave.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class ACTION_DATA
{
	public ANIM_DATA animation;
	public ANIM nextAttackId;
	public int[] keyList;
	public float range;
	public bool combo;
	public int spendsStamina;
	public bool whenRun;

	public ObscuredBool hardHit = false;
	public bool takeDamage = true;
	public ObscuredFloat speedMultiplier = 1;
}
