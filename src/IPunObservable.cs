using UnityEngine;

/// <summary>
/// Defines a method PhotonView.observed components should implement for correct observation serialization.
/// </summary>

public interface IPunObservable
{
    /// <summary>
    /// The same method both writes and reads, so check the stream's direction.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
