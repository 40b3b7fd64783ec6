/*
 * Inspector-editable rotation sync settings: whether sync is on and which interpolation to use.
 * RotateTowards speed is in degrees per second; Lerp speed is a per-second fraction.
 */
using UnityEngine;

[System.Serializable]
public class PhotonTransformViewRotationModel
{
    public enum InterpolateOptions
    {
        Disabled,
        RotateTowards,
        Lerp
    }

    public bool SynchronizeEnabled = false;
    public InterpolateOptions InterpolateOption = InterpolateOptions.RotateTowards;
    public float InterpolateRotateTowardsSpeed = 180;
    public float InterpolateLerpSpeed = 5;
}
