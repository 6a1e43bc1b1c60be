/*
 * Test screen with two buttons: one logs whether an ad is ready, the other asks the shared ad
 * controller to play one.
 */
using UnityEngine;

public class UnityADSDemo : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(400, 100, 300, 300), "IsADSReady"))
        {
            Debug.Log(UnityADSDirector.mInstance.IsADSReady());
        }

        if (GUI.Button(new Rect(100, 100, 300, 300), "Show ads"))
        {
            UnityADSDirector.mInstance.IsADSReady();
            // Needs a UnityADSDirector already awake in the scene; addcoins runs only after a
            // fully watched ad.
            UnityADSDirector.mInstance.ShowADS(addcoins, failaddcoins);
        }
    }

    void addcoins()
    {
        Debug.Log("@@@@@@@ add coins success!");
    }

    void failaddcoins()
    {
        Debug.Log("@@@@@@@ fail add coins success!");
    }
}
