using UnityEngine;

public class BreakableObject : Photon.MonoBehaviour {

    public Transform breakedPrefab;

    //Если пуля приходит от владельца - кидаем сюда 
    public void TakeDamage() {
        DestroyIt();
    }

    //Если пуля приходит от другого клиента - идет через TakeDamage в RemotePlayer
    void DestroyIt() {
        // breakedPrefab is cleared after the first break, so further hits or the echoed RPC do
        // nothing.
        if (breakedPrefab == null || !gameObject.active) {
            return;
        }
        // Other clients break their own copy; only the owner removes the networked object, and the
        // others just hide it.
        photonView.RPC("CallDestroyIt", PhotonTargets.Others, new object[] { });
        Instantiate(breakedPrefab, transform.position, transform.rotation);
        breakedPrefab = null;
        if (photonView.isMine) {
            PhotonNetwork.Destroy(gameObject);
        } else {
            gameObject.SetActive(false);
        }

    }
    //Если нужно удалить объект локально - вызов сюда
    //Коллбэк - вызов от сети, когда пули прилетают куда-либо
    [RPC]
    void CallDestroyIt() {
        DestroyIt();
    }
}
