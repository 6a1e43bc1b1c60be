// Stand-in for PUN classic's PhotonView, Photon.MonoBehaviour, PhotonStream, PhotonMessageInfo and the GetPhotonView extension.
// A view is known by its viewID on every client: actor * 1000 + n for a player's objects, below 1000 for scene objects
// (owned by the master client). Scene views built by the host get their viewID set by the scene builder.
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

    [SerializeField] internal int id;

    public int viewID
    {
        get { return id; }
        set
        {
            Unregister();
            id = value;
            if (value != 0) views[value] = this;
        }
    }

    public int ownerId { get { return id / 1000; } }

    public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }

    public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

    public static PhotonView Find(int viewID)
    {
        PhotonView v;
        return views.TryGetValue(viewID, out v) && v != null ? v : null;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RpcTo(this, methodName, target == PhotonTargets.All ? -1 : 0, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer != null) PhotonNetwork.RpcTo(this, methodName, targetPlayer.ID, parameters);
    }

    internal void Unregister()
    {
        PhotonView v;
        if (id != 0 && views.TryGetValue(id, out v) && ReferenceEquals(v, this)) views.Remove(id);
    }

    void OnDestroy()
    {
        Unregister();
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}

// The values one view's observers write (owner) or read (others) in one update.
public class PhotonStream
{
    readonly List<object> data;
    int next;

    internal PhotonStream(bool write, object[] values)
    {
        isWriting = write;
        data = values == null ? new List<object>() : new List<object>(values);
    }

    public bool isWriting { get; private set; }

    internal int Count { get { return data.Count; } }

    public void SendNext(object obj) { data.Add(obj); }

    public object ReceiveNext() { return next < data.Count ? data[next++] : null; }

    internal object[] ToArray() { return data.ToArray(); }
}

public class PhotonMessageInfo
{
}
