/// <summary>Network updates (sync) of a PhotonView should reliable or unreliable, with delta compression, or not.</summary>
public enum ViewSynchronization
{
    /// <summary>
    /// Values run implicitly from 0 to 3; UnreliableOnChange sends only when data changes.
    /// </summary>
    Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange
}
