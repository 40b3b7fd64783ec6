namespace ExitGames.Client.Photon{
	/// <summary>
	/// This is byte-backed with explicit numbers, so members keep their values if reordered.
	/// </summary>
	public enum ReceiverGroup : byte{
		/// <summary>Default value, not used for send operations.</summary>
		Others = 0,
		/// <summary>Everyone in the room.</summary>
		All = 1,
		/// <summary>The Master Client, only.</summary>
		MasterClient = 2,
	}
}
