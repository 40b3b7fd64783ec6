/// <summary>Options to define how Unity's Transform component should be serialized by a PhotonTransformView.</summary>
public enum OnSerializeTransform
{
    /// <summary>
    /// All adds scale on top of position and rotation.
    /// </summary>
    OnlyPosition, OnlyRotation, OnlyScale, PositionAndRotation, All
}
