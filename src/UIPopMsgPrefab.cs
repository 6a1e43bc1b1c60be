/*
 * PopMsg sets the text, then uses DOTween to scale the popup to 1.1 and move it to local Y 150
 * over 0.7 seconds. After that it fades the text out over 0.5 seconds and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPopMsgPrefab : MonoBehaviour
{
    public Text msgText;

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    public void PopMsg(string content)
    {
        msgText.text = content;

        gameObject.transform.DOScale(1.1f, 0.7f);
        gameObject.transform.DOLocalMoveY(150, 0.7f).OnComplete(delegate
            {
                msgText.CrossFadeAlpha(0, 0.5f, true);
                Destroy(gameObject, 0.5f);
            });
    }
}
