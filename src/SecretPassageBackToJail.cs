using UnityEngine;

public class SecretPassageBackToJail : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnTriggerEnter(Collider collision){
		if(collision.gameObject==JBRoomLogic.mInstance.localPlayer){
			SecretPassageDirector.mInstance.PlayerToSecretPassageComeBackRoom();
		}
	}
}
