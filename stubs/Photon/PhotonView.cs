// Stand-in for Photon PUN classic's PhotonView: a networked object's view id and owner, and the RPCs run on its
// components.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    /// <summary>
    /// Actor number of the owner; setting viewID sets it to the actor that allocated the id.
    /// </summary>
    public int ownerId;

    // Serialization settings: with no other client in the room nothing is serialized, so they are stored only.
    public ViewSynchronization synchronization;
    public OwnershipOption ownershipTransfer;
    public OnSerializeRigidBody onSerializeRigidBodyOption;
    public bool OwnerShipWasTransfered;
    public List<Component> ObservedComponents;

    private int _ViewId;

    public int viewID
    {
        get { return _ViewId; }
        set
        {
            _ViewId = value;
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
        }
    }

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID; }
    }

    /// <summary>
    /// Runs the [PunRPC] method of that name on this object's components: at once for All, on a later frame for
    /// AllViaServer (when the server sends it back), and nowhere for Others, since no other client is in the room.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.All)
            ExecuteRpc(methodName, parameters);
        else if (target == PhotonTargets.AllViaServer)
            PhotonHandler.Post(() => ExecuteRpc(methodName, parameters));
    }

    private void ExecuteRpc(string methodName, object[] parameters)
    {
        // The object may have been destroyed before the server's echo arrived.
        if (this == null)
            return;

        bool found = false;

        foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
        {
            MethodInfo method = PhotonHandler.FindMethod(behaviour.GetType(), methodName, parameters.Length);

            if (method == null)
                continue;

            found = true;
            method.Invoke(behaviour, parameters);
        }

        if (!found)
            Debug.LogError("PhotonView with ID " + viewID + ": no [PunRPC] method " + methodName + " taking " + parameters.Length + " parameters.");
    }
}
