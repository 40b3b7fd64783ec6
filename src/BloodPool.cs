/*
 * A fading blood pool that hands itself back to the level controller when removed, if a game
 * controller exists.
 */
using UnityEngine;

public class BloodPool : AutoFadeOut
{
	protected override void Remove()
	{
		if( @global.gameController != null ) {
			@global.gameController.GetLevelController().RemoveBloodPool( this );
		}
	}
}
