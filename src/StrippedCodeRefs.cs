/*
 * Holds serialized references to light probes, a skybox, three collider types and animation
 * assets, with no logic.
 */
using UnityEngine;

public class StrippedCodeRefs : MonoBehaviour
{
	public LightProbes lightProbes;
	
	public Skybox skybox;
	
	public CapsuleCollider capsuleCollider;
	public SphereCollider sphereCollider;
	public BoxCollider boxCollider;
	
	public AnimationClip clip;
	public Avatar avatar;
}
