/*
 * Uses the same send-or-receive and per-frame interpolation as the rotation control, applied to a
 * Vector3 scale. The stored network scale starts at one, so before any data arrives, Disabled
 * returns a unit scale.
 */
using UnityEngine;

public class PhotonTransformViewScaleControl
{
    PhotonTransformViewScaleModel m_Model;

    Vector3 m_NetworkScale = Vector3.one;

    public PhotonTransformViewScaleControl(PhotonTransformViewScaleModel model)
    {
        m_Model = model;
    }

    public Vector3 GetScale(Vector3 currentScale)
    {
        switch (m_Model.InterpolateOption)
        {
            default:
            case PhotonTransformViewScaleModel.InterpolateOptions.Disabled:
                // Unknown options fall through to Disabled, which snaps to the network scale.
                return m_NetworkScale;

            case PhotonTransformViewScaleModel.InterpolateOptions.MoveTowards:
                // Limits change to speed × deltaTime units per frame; at the default speed 1 and a
                // 0.02 s frame, that is 0.02 units.
                return Vector3.MoveTowards(currentScale, m_NetworkScale, m_Model.InterpolateMoveTowardsSpeed * Time.deltaTime);

            case PhotonTransformViewScaleModel.InterpolateOptions.Lerp:
                // Lerp clamps t to 1, so a large speed or frame time snaps to the target. At the
                // model's default speed 0, the scale never moves.
                return Vector3.Lerp(currentScale, m_NetworkScale, m_Model.InterpolateLerpSpeed * Time.deltaTime);
        }
    }

    public void OnPhotonSerializeView(Vector3 currentScale, PhotonStream stream, PhotonMessageInfo info)
    {
        if (m_Model.SynchronizeEnabled == false)
        {
            return;
        }

        // Each write must pair with one read, so both ends need sync enabled alike.
        if (stream.isWriting == true)
        {
            stream.SendNext(currentScale);
        }
        else
        {
            m_NetworkScale = (Vector3)stream.ReceiveNext();
        }
    }
}
