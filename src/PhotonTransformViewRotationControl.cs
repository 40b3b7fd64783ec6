/*
 * Syncs a rotation over Photon. OnPhotonSerializeView sends the current rotation when writing and
 * stores the received one when reading, but only if the model enables sync. GetRotation then moves
 * the current rotation toward the stored value each frame, according to the model's option.
 */
using UnityEngine;

public class PhotonTransformViewRotationControl
{
    PhotonTransformViewRotationModel m_Model;

    /// <summary>
    /// Keeps its default value until a stream is read, so until then GetRotation with Disabled
    /// returns that default.
    /// </summary>
    Quaternion m_NetworkRotation;



    public PhotonTransformViewRotationControl(PhotonTransformViewRotationModel model)
    {
        m_Model = model;
    }

    public Quaternion GetRotation(Quaternion currentRotation)
    {
        switch (m_Model.InterpolateOption)
        {
            // Unknown option values fall through to Disabled and snap straight to the network
            // rotation.
            default:
            case PhotonTransformViewRotationModel.InterpolateOptions.Disabled:
                return m_NetworkRotation;

            case PhotonTransformViewRotationModel.InterpolateOptions.RotateTowards:
                // Caps the turn per frame in degrees; at speed 180 and a 0.02 s frame, that is at
                // most 3.6 degrees.
                return Quaternion.RotateTowards(currentRotation, m_NetworkRotation, m_Model.InterpolateRotateTowardsSpeed * Time.deltaTime);

            case PhotonTransformViewRotationModel.InterpolateOptions.Lerp:
                // Covers speed × deltaTime of the remaining gap each frame, e.g. 5 × 0.02 = 0.1,
                // so it slows as it nears the target.
                return Quaternion.Lerp(currentRotation, m_NetworkRotation, m_Model.InterpolateLerpSpeed * Time.deltaTime);
        }
    }

	public void OnPhotonSerializeView(Quaternion currentRotation, PhotonStream stream, PhotonMessageInfo info)
    {
        if (m_Model.SynchronizeEnabled == false)
        {
            return;
        }

        // Each write must pair with one read, so both ends need the same SynchronizeEnabled.
        if (stream.isWriting == true)
        {
            stream.SendNext(currentRotation);
        }
        else
        {
            m_NetworkRotation = (Quaternion)stream.ReceiveNext();
			
        }
    }
}
