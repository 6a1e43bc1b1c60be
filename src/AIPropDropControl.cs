/*
 * Gives a dropped item simple physics and pickup. Start adds a small box collider and a
 * rotation-locked rigidbody with continuous collision and throws the item upward. On every 32nd
 * frame, Update checks whether it has come to rest; if so, it turns gravity off and swaps in a
 * 3-unit trigger box. When the local player's NetworkPlayer enters that box, the item is knocked
 * toward them, added to the props bar and removed over the network half a second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIPropDropControl : MonoBehaviour
{
    private Rigidbody mRigidbody;

    private bool isUseG = true;

    // Use this for initialization
    void Start()
    {
        gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);

        gameObject.AddComponent<Rigidbody>().freezeRotation = true;
        mRigidbody = gameObject.GetComponent<Rigidbody>();
        mRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        mRigidbody.velocity = transform.up * 5f;
    }

    // Update is called once per frame
    void Update()
    {
        if(isUseG)
        {
            if (Time.frameCount % 32 == 0)
            {
                // Unity's Vector3 equality allows a tiny tolerance, so a near-zero velocity counts
                // as at rest.
                if (mRigidbody.velocity == Vector3.zero && mRigidbody.useGravity == true)
                {
                    mRigidbody.useGravity = false;
                    isUseG = false;

                    gameObject.GetComponent<BoxCollider>().isTrigger = true;
                    gameObject.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
                    gameObject.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Discrete;
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The isMine check means only the client that owns the touching player picks the item up.
        if (other.gameObject.name.Contains("NetworkPlayer") && other.gameObject.GetComponent<PhotonView>().isMine)
        {
            Vector3 direcDropPlayer = (other.gameObject.transform.position - transform.position).normalized;
            Vector3 upwardLift = new Vector3(0f, 0.3f, 0f);
            mRigidbody.velocity = (direcDropPlayer + upwardLift) * 5f;

            DropPropItemInfo itemInfo = gameObject.GetComponent<DropPropPrefab>().itemInfo;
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
