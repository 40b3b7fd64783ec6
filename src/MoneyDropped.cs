/*
 * Networked money pickup that is reused rather than created per drop. Init hides it at a fixed
 * spawn position and registers it with the level controller. Drop shows it at a position for a new
 * owner and tells other clients by RPC. When the local living player collects it, that player gets
 * the money and the pickup hides itself. It then sends CallPickup so the other clients hide it
 * too. Each RPC handler runs Init first if a message arrives before Init has.
 */
using UnityEngine;

public class MoneyDropped : MonoBehaviour
{
	public Collider boxCollider;

	PhotonView photonView;
    Renderer render;

    /// <summary>
    /// Photon view id of the owner. On pickup, AddMoney is passed whether this matches the
    /// collecting player's view id.
    /// </summary>
    public int ownerId = 0;
    float move = 0;

    float angle = 0;

    /// <summary>
    /// True while hidden; Enable keeps it in step with the renderer and collider.
    /// </summary>
    public bool disable = false;

    public void Init()
	{
		photonView = GetComponent<PhotonView>();
        render = GetComponent<Renderer>();

		transform.position = Utils.moneySpawnPosition;
		Enable(false);

        @global.gameController.GetLevelController().AddDroppedMoney(this);
	}

    public void Drop(Vector3 position, int newOwnerId)
	{
		Enable(true);

        ownerId = newOwnerId;

        // Only the view's owner sets the position here; the other clients set it in CallDrop.
        if (photonView.isMine)
        {
            transform.position = position;
        }

        photonView.RPC("CallDrop", PhotonTargets.Others, position, newOwnerId);
    }

    void Update()
    {
        if(!disable)
            transform.RotateAround(Vector3.up, 5f * Time.deltaTime);
    }

    void OnTriggerEnter(Collider other)
    {
        int otherLayer = other.gameObject.layer;

        // Hidden money ignores triggers, so this client does not collect one drop twice.
        if (disable)
            return;

        if (otherLayer == Utils.PLAYER_LAYER)
        {
            MonoPlayer player = other.GetComponent<MonoPlayer>();
            // Only the local, living player whose no-trigger-damage time has passed can collect,
            // so each client handles just its own player.
            if (player != null && player.IsMine() && !player.IsDead() && player.GetNoTriggerDamageTime() < Time.time)
            {
                // A player with no PhotonView is passed true.
                player.AddMoney((player.GetPhotonView() == null || (ownerId == player.GetPhotonView().viewID)));

                Hide();
                photonView.RPC("CallPickup", PhotonTargets.Others);
            }
        }
    }

    void Hide()
    {
        Enable(false);

        if (photonView.isMine)
        {
            // Only the owner moves it back to the spawn position; the other clients just hide it.
            transform.position = Utils.moneySpawnPosition;
        }
    }

	[RPC]
	void CallPickup()
	{
        if (photonView == null)
        {
            // Init sets photonView and render; without it, Hide and Enable would use null
            // references.
            Init();
        }
		Hide();
	}

	[RPC]
	void CallDrop( Vector3 position, int newOwnerId )
	{
        if (photonView == null)
        {
            Init();
        }
		transform.position = position;
		ownerId = newOwnerId;
		Enable(true);
	}
    
	[RPC]
    void CallSetState(Vector3 position, int newOwnerId, bool disabled)
	{
        if (photonView == null)
        {
            Init();
        }
		transform.position = position;
		ownerId = newOwnerId;
        // Sets position, owner and visibility in one message; disabled true hides it.
        Enable(!disabled);
	}

    public PhotonView GetPhotonView()
    {
        return photonView;
    }

    public int GetOwnerId()
    {
        return ownerId;
    }

    public bool IsDisabled()
    {
        return disable;
    }

    public void Enable(bool state)
	{
        render.enabled = state;
        boxCollider.enabled = state;
        disable = !state;
	}
}
