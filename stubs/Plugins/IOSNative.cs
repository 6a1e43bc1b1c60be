// Stand-in for the iOS Native plug-in: StoreKit purchases (IOSInAppPurchaseManager, reached through ISN_Singleton<T>), the
// UnionAssets.FLE event dispatcher it is built on, native message pop-ups and the rate-us dialog. The store loads and takes
// no payment: every purchase answers Failed, a restore completes with nothing restored, and receipt verification finds no
// paid receipt (status 21002). Dialogs are recorded in IOSNativePopUpManager.Shown; the rate-us dialog answers with the host
// setting IOSRateUsPopUp.Answer. Answers come on a later frame, as the plug-in's native callbacks do.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
    public delegate void DataEventHandlerFunction(CEvent e);

    public class CEvent
    {
        public string name;
        public object data;

        public CEvent(string name, object data)
        {
            this.name = name;
            this.data = data;
        }
    }

    public class EventDispatcher : MonoBehaviour
    {
        readonly Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();

        public void addEventListener(string eventName, DataEventHandlerFunction handler)
        {
            List<DataEventHandlerFunction> list;
            if (!listeners.TryGetValue(eventName, out list)) listeners[eventName] = list = new List<DataEventHandlerFunction>();
            list.Add(handler);
        }

        public void dispatch(string eventName, object data)
        {
            List<DataEventHandlerFunction> list;
            if (listeners.TryGetValue(eventName, out list))
                foreach (DataEventHandlerFunction handler in list.ToArray()) handler(new CEvent(eventName, data));
        }
    }
}

public class ISN_Singleton<T> : EventDispatcher where T : MonoBehaviour
{
    static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }
}

public class ISN_Error
{
    public int code;
    public string description;

    public ISN_Error(int code, string description)
    {
        this.code = code;
        this.description = description;
    }
}

public class ISN_Result
{
    public bool IsSucceeded;
    public ISN_Error error;

    public ISN_Result(bool succeeded, ISN_Error error = null)
    {
        IsSucceeded = succeeded;
        this.error = error;
    }
}

public class IOSStoreKitRestoreResponce : ISN_Result
{
    public IOSStoreKitRestoreResponce(bool succeeded, ISN_Error error = null) : base(succeeded, error) { }
}

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSStoreKitResponse
{
    public string productIdentifier;
    public InAppPurchaseState state;
    public ISN_Error error;
}

public class IOSStoreKitVerificationResponse
{
    public int status;
    public string productIdentifier, originalJSON;
}

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
    public event Action<ISN_Result> OnStoreKitInitComplete;
    public event Action<IOSStoreKitResponse> OnTransactionComplete;
    public event Action<IOSStoreKitRestoreResponce> OnRestoreComplete;

    public readonly List<string> productIds = new List<string>();
    public bool IsStoreLoaded;
    string lastProductId;

    public void addProductId(string productId)
    {
        if (!productIds.Contains(productId)) productIds.Add(productId);
    }

    /// <summary>
    /// The product ids gathered by addProductId are never looked up here: a frame later
    /// IsStoreLoaded turns true and init reports success, even when no id was added, whereas the
    /// real plug-in first asks the App Store for those products.
    /// </summary>
    public void loadStore()
    {
        PluginCalls.Later(() => { IsStoreLoaded = true; FireStoreKitInitComplete(new ISN_Result(true)); });
    }

    public void buyProduct(string productId)
    {
        lastProductId = productId;
        PluginCalls.Later(() => FireTransactionComplete(new IOSStoreKitResponse
        {
            productIdentifier = productId,
            state = InAppPurchaseState.Failed,
            error = new ISN_Error(0, "Not paid: the stand-in store takes no payment.")
        }));
    }

    public void restorePurchases()
    {
        PluginCalls.Later(() => FireRestoreComplete(new IOSStoreKitRestoreResponce(true)));
    }

    // Apple's verifyReceipt status 21002: no valid receipt data (no purchase was paid).
    public void verifyLastPurchase(string url)
    {
        // The url argument is ignored and nothing is sent, unlike the real plug-in, which posts
        // the last receipt to that verification address. The product id is read now, not in the
        // callback, so a buyProduct call made before the answer arrives does not change the id it
        // reports.
        string productId = lastProductId;
        PluginCalls.Later(() => dispatch("verification_response",
            new IOSStoreKitVerificationResponse { status = 21002, productIdentifier = productId, originalJSON = "" }));
    }

    public void FireStoreKitInitComplete(ISN_Result result) { if (OnStoreKitInitComplete != null) OnStoreKitInitComplete(result); }
    public void FireTransactionComplete(IOSStoreKitResponse response) { if (OnTransactionComplete != null) OnTransactionComplete(response); }
    public void FireRestoreComplete(IOSStoreKitRestoreResponce response) { if (OnRestoreComplete != null) OnRestoreComplete(response); }
}

public static class IOSNativePopUpManager
{
    public static readonly List<string> Shown = new List<string>();

    public static void showMessage(string title, string message)
    {
        Shown.Add(title + ": " + message);
    }
}

public enum IOSDialogResult { RATED, REMIND, DECLINED }

public class IOSRateUsPopUp
{
    // Host setting: the button the user presses.
    public static IOSDialogResult Answer = IOSDialogResult.REMIND;

    public string title, message;
    public event Action<IOSDialogResult> OnComplete;

    public static IOSRateUsPopUp Create(string title, string message)
    {
        IOSRateUsPopUp popUp = new IOSRateUsPopUp { title = title, message = message };
        IOSNativePopUpManager.Shown.Add(title + ": " + message);
        PluginCalls.Later(() => { if (popUp.OnComplete != null) popUp.OnComplete(Answer); });
        return popUp;
    }
}

public class BaseIOSFeaturePreview : MonoBehaviour { }
