/*
 * Component exposing public Transform references to a body's root, head, hands and legs, plus the
 * weapon-hilt and head-hilt points.
 */
using UnityEngine;

public class RagdollParts : MonoBehaviour
{
    public Transform root;
    public Transform head;
    public Transform leftHand;
    public Transform rightHand;
    public Transform leftLeg;
    public Transform rightLeg;
    public Transform leftHandWeaponHilt;
    public Transform rightHandWeaponHilt;
    public Transform headHilt;
}
