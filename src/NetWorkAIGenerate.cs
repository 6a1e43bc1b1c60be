/*
 * Spawns networked animals on the master client every AIGenerateTimeCount seconds, at a random
 * child transform of this object. By day it picks Chicken or Pig (the int Random.Range(0, 2)
 * yields 0 or 1) while fewer than 20 AIs exist. By night it spawns only Wolf, capped at 12.
 */
using UnityEngine;

public class NetWorkAIGenerate : MonoBehaviour {

	public Transform AIPositions;
	public int AIPositionsCount;
		
	Transform[] AITransforms;
	float AIGenerateTime;
	float AIGenerateTimeCount = 10;
	int AICount = 3;
	int maxAICount = 20;
	string[] commonAI = new string[]{"Chicken", "Pig", "Wolf" };

	void Start () {
		AIPositionsCount = transform.childCount;
		AITransforms = new Transform[AIPositionsCount];
		for (int i = 0; i < AIPositionsCount; i++)
		{
			AITransforms[i] = transform.GetChild(i);
		}
	}
	
	// Update is called once per frame
	void Update () {
		AIGenerateTime += Time.deltaTime;
		if(AIGenerateTime > AIGenerateTimeCount)
		{
			//生成NetWorkAI
			if (PhotonNetwork.isMasterClient)
			{
                // Returning here skips the timer reset, so the spawn is retried every frame until
                // the global info exists.
                if(JBNetworkGlobalInfo.mInstance == null)
                {
                    return;
                }
				//大于maxAICount，则不允许再生成
                if (!JBNetworkGlobalInfo.mInstance.isNight)
                {
                    if (JBNetworkKit.mInstance.GetNetworkAINum() < maxAICount)
                    {
                        JBNetworkKit.mInstance.CreateNetworkAIItem(commonAI[Random.Range(0, 2)], AITransforms[Random.Range(0, AIPositionsCount)].position, Vector3.zero);
                    }
                }
                else
                {
                    if (JBNetworkKit.mInstance.GetNetworkAINum() < (maxAICount-8))
                    {
                        JBNetworkKit.mInstance.CreateNetworkAIItem(commonAI[2], AITransforms[Random.Range(0, AIPositionsCount)].position, Vector3.zero);
                    }
                }
			}

			AIGenerateTime = 0;
		}
	}
	
}
