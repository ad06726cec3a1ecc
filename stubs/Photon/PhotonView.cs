// Stand-in for PUN classic's PhotonView: a network identity (view id, owner, instantiation data) that
// routes RPCs to the [RPC] methods of its GameObject's scripts through PhotonNetwork.
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    [SerializeField] private int viewIdField;
    [SerializeField] private int ownerIdField;
    [SerializeField] private int instantiationIdField;
    private object[] instantiationDataField;

    public ViewSynchronization synchronization;

    [SerializeField] private Component observedComponent;
    private bool awake;
    private List<KeyValuePair<string, object[]>> bufferedRpcs;

    /// <summary>1..999 for scene views, actor * 1000 + n for views instantiated by a player.</summary>
    public int viewID
    {
        get { return viewIdField; }
        set
        {
            if (awake)
            {
                PhotonNetwork.UnregisterView(this);
            }
            viewIdField = value;
            if (awake)
            {
                PhotonNetwork.RegisterView(this);
            }
        }
    }

    public int ownerId
    {
        get { return ownerIdField; }
        set { ownerIdField = value; }
    }

    public int CreatorActorNr
    {
        get { return viewIdField / PhotonNetwork.MaxViewIds; }
    }

    public bool isSceneView
    {
        get { return CreatorActorNr == 0; }
    }

    public bool isOwnerActive
    {
        get { return ownerIdField != 0 && PhotonPlayer.Find(ownerIdField) != null; }
    }

    /// <summary>Owned by the local player, or a scene/abandoned view while the local player is master.</summary>
    public bool isMine
    {
        get { return ownerIdField == PhotonNetwork.player.ID || (!isOwnerActive && PhotonNetwork.isMasterClient); }
    }

    /// <summary>The data given to PhotonNetwork.Instantiate (already readable in Awake of the new object).</summary>
    public object[] instantiationData
    {
        get
        {
            if (instantiationDataField == null && instantiationIdField != 0)
            {
                instantiationDataField = PhotonNetwork.FetchInstantiationData(instantiationIdField);
            }
            return instantiationDataField;
        }
        set { instantiationDataField = value; }
    }

    /// <summary>The first view id of the PhotonNetwork.Instantiate call that made this object (0: not instantiated).</summary>
    public int instantiationId
    {
        get { return instantiationIdField; }
    }

    public Component observed
    {
        get { return observedComponent; }
        set { observedComponent = value; }
    }

    /// <summary>RPCs sent buffered through this view (for players who join later); they go with the view.</summary>
    internal List<KeyValuePair<string, object[]>> BufferedRpcs
    {
        get
        {
            if (bufferedRpcs == null)
            {
                bufferedRpcs = new List<KeyValuePair<string, object[]>>();
            }
            return bufferedRpcs;
        }
    }

    internal void ClearBufferedRpcs()
    {
        bufferedRpcs = null;
    }

    /// <summary>Sets the identity of a view made by PhotonNetwork.Instantiate (on the prefab before copying it, and on the copy).</summary>
    internal void SetInstantiation(int newViewId, int newOwnerId, int newInstantiationId, object[] data)
    {
        viewID = newViewId;
        ownerIdField = newOwnerId;
        instantiationIdField = newInstantiationId;
        instantiationDataField = data;
    }

    public void TransferOwnership(PhotonPlayer newOwner)
    {
        TransferOwnership(newOwner != null ? newOwner.ID : 0);
    }

    public void TransferOwnership(int newOwnerId)
    {
        ownerIdField = newOwnerId;
        PhotonNetwork.SendOwnership(this);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, targetPlayer, parameters);
    }

    private void Awake()
    {
        awake = true;
        bufferedRpcs = null;
        if (viewIdField == 0)
        {
            // A scene view gets its id from the editor in Unity; here scenes are built in code, so the
            // next free scene id is taken (the same build order gives the same ids).
            viewIdField = PhotonNetwork.AllocateViewId(0);
        }
        PhotonNetwork.RegisterView(this);
    }

    private void OnDestroy()
    {
        PhotonNetwork.UnregisterView(this);
        bufferedRpcs = null;
    }

    public override string ToString()
    {
        return string.Format("View ({0}){1} on {2} {3}", viewIdField, isSceneView ? " (scene)" : string.Empty,
            this != null ? gameObject.name : "destroyed", isMine ? "(mine)" : string.Empty);
    }
}
