/*
 * Gives a dropped prop physics. It is launched forward, and once it comes to rest it turns into a
 * large trigger that the local networked player collects by touching. Collecting adds the item to
 * the props bar, pushes the prop toward the player, and destroys it over RPC half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具掉落设置
/// </summary>
public class PropDropControl : MonoBehaviour
{
    private Rigidbody mRigidbody;
    private bool isUseG = true;

    // Use this for initialization
    void Start()
    {
        // A tiny collider is used during flight, and continuous detection keeps the small, fast
        // body from passing through geometry.
        gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.1f);
        gameObject.AddComponent<Rigidbody>().freezeRotation = true;
        mRigidbody = gameObject.GetComponent<Rigidbody>();
        mRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        mRigidbody.velocity = transform.forward * 7f;//速度
    }

    // Update is called once per frame
    void Update()
    {
        // Checked only every 32nd frame, and the velocity must be exactly zero. Clearing isUseG
        // stops the switch from running twice.
        if (isUseG && Time.frameCount % 32 == 0 && mRigidbody.velocity == Vector3.zero && mRigidbody.useGravity)
        {
            mRigidbody.useGravity = false;
            isUseG = false;
            gameObject.GetComponent<BoxCollider>().isTrigger = true;
            // The trigger grows to 3 units per side so that a player near the resting prop can
            // pick it up.
            gameObject.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
            gameObject.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Discrete;//停止后改掉碰撞模式
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // Only the object whose name contains "NetworkPlayer" and whose PhotonView is locally
        // owned collects the prop.
        if (other.gameObject.name.Contains("NetworkPlayer") && other.gameObject.GetComponent<PhotonView>().isMine)
        {
            // Direction to the player plus 0.3 upward; with the player straight ahead along z,
            // this gives (0, 0.3, 1), times 5.
            Vector3 shootDir = (other.gameObject.transform.position - transform.position).normalized + new Vector3(0, 0.3f, 0);
            mRigidbody.velocity = shootDir * 5f;//计算速度方向
            DropPropItemInfo itemInfo=gameObject.GetComponent<DropPropPrefab>().itemInfo;
            UIPropsBarDirector.mInstance.UpdatePropBarByGetDropPropItem(itemInfo);
            StartCoroutine(DestroyProp(0.5f));

        }
    }
    IEnumerator DestroyProp(float delay)
    {
        yield return new WaitForSeconds(delay);
        JBRPC.mInstance.DestroyDropProRPC(gameObject);
    }
}
