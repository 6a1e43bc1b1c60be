/*
 * Chooses the Android store backend from mAndroidType. Google Play is initialised in Awake and
 * handled by JBGPPaymentManager; Amazon purchases go to the JBAmazonPaymentManager instance when
 * one exists.
 */
using UnityEngine;


public enum GooglePlayOrAmazon
{
	GooglePlay = 0,
		Amazon = 1,
        Pandora = 2,
}

public class JBPaymentDirector : MonoBehaviour 
{
	public static JBPaymentDirector mInstance;

    public GooglePlayOrAmazon mAndroidType;


    void Awake () 
    {
		mInstance = this;

        if (mAndroidType == GooglePlayOrAmazon.GooglePlay)
        {
            JBGPPaymentManager.init();
        }
	}

	public void BuyItem(string productId)
	{
        // Pandora has no branch, so BuyItem does nothing for it.
        if (mAndroidType == GooglePlayOrAmazon.GooglePlay)
        {
            JBGPPaymentManager.purchase(productId);
        }
        else if (mAndroidType == GooglePlayOrAmazon.Amazon)
        {
            if (JBAmazonPaymentManager.mInstance != null)
            {
                JBAmazonPaymentManager.mInstance.Purchase(productId);
            }
        }

	}
	
	public void RestorePurchases ()
	{
		// Goes to the iOS manager whatever mAndroidType holds.
		JBIOSPaymentManager.RestorePurchases ();
	}

	// Use this for initialization
	void Start () 		
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
