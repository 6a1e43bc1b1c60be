/*
 * Shows a random tip and background on the loading screen, then, once more than two seconds of
 * frame time have passed, loads the scene name that UserdataController stored as the destination.
 */
using System.Collections.Generic;	
using UnityEngine;

public class UILoadingDirector : MonoBehaviour {
	private List<string> tipList = new List<string>();
	private bool isUpdate = true;

    public UnityEngine.UI.Image bgImage;
	public UnityEngine.UI.Text tipText;
	private float loadTime = 0;
	void Awake()
	{
		tipList = GameDataKit.GetTipList();
	}
	// Use this for initialization
	void Start () {
		tipText.text = tipList[Random.Range(0,tipList.Count)];
		// Integer Random.Range excludes its upper bound, so the background index is 1 to 4.
		bgImage.sprite = Resources.Load("Images/BackgroundImages/LoadingSceneBg_"+Random.Range(1,5),typeof(Sprite)) as Sprite;
	}
	// Update is called once per frame
	void Update () {
		if(isUpdate == true)
		{
			loadTime += Time.deltaTime;
			if(loadTime > 2)
			{
				// Cleared before loading so the level load is requested only once.
				isUpdate = false;
				Application.LoadLevel(UserdataController.GetSceneNameToGo());
			}
		}
	}
}
