/*
 * Steers this object's NavMeshAgent toward the target's current position every frame, but only on
 * the Photon master client and only while a target is set.
 */
using UnityEngine;

public class NetWorkAISeeker : MonoBehaviour
{

    public NavMeshAgent mNavMeshAgent;
    public GameObject target;

    void Start()
    {
        mNavMeshAgent = GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        if (PhotonNetwork.isMasterClient && target != null)
        {
            mNavMeshAgent.SetDestination(target.transform.position);
        }
    }
}
