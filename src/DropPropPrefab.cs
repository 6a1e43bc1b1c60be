/*
 * A dropped item synced over the network: the owner serializes itemInfo through Photon on each
 * send, other clients overwrite it on receive, and Update builds the visual once a name is
 * present.
 */
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;
using ObveVo;

public class DropPropPrefab : Photon.MonoBehaviour {
	private REItemRenderer itemRender = null;
	public DropPropItemInfo itemInfo = new DropPropItemInfo();
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// Runs once: after itemRender is cached, later changes to itemInfo.name do not re-render
		// the item.
		if(itemRender == null && itemInfo.name != null)
		{
            // Expects the item model as the first child, carrying an REItemRenderer.
            Transform item = this.transform.GetChild(0);
            itemRender = item.GetComponent<REItemRenderer>();
            itemRender.itemObj = item;
            itemRender.itemObj.transform.localScale   = new Vector3(0.0189f,0.0189f,0.0189f);
            itemRender.RenderDroppedItem(itemInfo.name);
			itemRender.StartCoroutine("AutoRotation");
		}
	}
	private void OnPhotonSerializeView(PhotonStream stream,PhotonMessageInfo info){
        if (stream.isWriting)
        {
            stream.SendNext(ProtoSerialize.Serialize(itemInfo));
        }
        else
        {
            itemInfo = ProtoSerialize.Deserialize<DropPropItemInfo>((byte[])stream.ReceiveNext());
        }
    }
}
