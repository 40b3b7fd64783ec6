/*
 * Flags marking whether properties belong to the game, an actor, or both.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ExitGames.Client.Photon{
	using Hashtable = ExitGames.Client.Photon.Hashtable;

	[Flags]
	public enum PropertyTypeFlag : byte{
		None = 0,
		Game = 1,
		Actor = 2,
		GameAndActor = Game | Actor,
	}
}
