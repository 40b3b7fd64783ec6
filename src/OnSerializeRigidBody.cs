/// <summary>Options to define how Unity's RigidBody2D component should be serialized by a PhotonRigidbody2DView.</summary>
public enum OnSerializeRigidBody
{
    /// <summary>
    /// All sends both the velocity and the angular velocity.
    /// </summary>
    OnlyVelocity, OnlyAngularVelocity, All
}
