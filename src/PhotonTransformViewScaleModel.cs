/*
 * Inspector-editable scale sync settings. By default sync is off and interpolation is Disabled, so
 * the scale snaps to received values.
 */
using UnityEngine;

[System.Serializable]
public class PhotonTransformViewScaleModel
{
    public enum InterpolateOptions
    {
        Disabled,
        MoveTowards,
        Lerp
    }

    public bool SynchronizeEnabled = false;
    public InterpolateOptions InterpolateOption = InterpolateOptions.Disabled;
    public float InterpolateLerpSpeed = 0;
    public float InterpolateMoveTowardsSpeed = 1;
}
