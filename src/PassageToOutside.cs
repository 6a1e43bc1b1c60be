using UnityEngine;

public class PassageToOutside : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == JBRoomLogic.mInstance.localPlayer)
        {
            SecretPassageDirector.mInstance.PlayerToWildOutsideRandom();
        }  
	}

}
