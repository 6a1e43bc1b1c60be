// Stand-in for the Android Native plug-in: Google Play in-app billing (AndroidInAppPurchaseManager, reached through
// SA_Singleton<T>) and AdMob (GoogleMobileAd). The store connects and lists the products the game added, and takes no
// payment: every purchase answers not paid (isSuccess false, the SKU in a CANCELED purchase), nothing is owned, so a consume
// answers item not owned. Answers come on a later frame through the static actions, as the plug-in's native callbacks do.
// AdMob banners load on a later frame and keep their shown/hidden state; interstitials load, and a shown one is counted.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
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

public enum GooglePurchaseState { PURCHASED, CANCELED, REFUNDED }

public class GooglePurchaseTemplate
{
    public string SKU;
    public GooglePurchaseState state;
}

public class BillingResult
{
    // Google Play billing response codes.
    public const int OK = 0, BILLING_UNAVAILABLE = 3, ERROR = 6, ITEM_NOT_OWNED = 8;

    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess { get { return response == OK; } }
}

public class AndroidInventory
{
    public readonly List<string> products = new List<string>();
    public readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

    public bool IsProductPurchased(string SKU)
    {
        return purchases.Exists(p => p.SKU == SKU && p.state == GooglePurchaseState.PURCHASED);
    }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static Action<BillingResult> ActionProductPurchased, ActionProductConsumed, ActionBillingSetupFinished,
        ActionRetrieveProducsFinished;

    public readonly AndroidInventory inventory = new AndroidInventory();
    public readonly List<string> addedProducts = new List<string>();
    public bool isConnected;

    static void Raise(Action<BillingResult> action, BillingResult result)
    {
        if (action != null) action(result);
    }

    public void addProduct(string SKU)
    {
        if (!addedProducts.Contains(SKU)) addedProducts.Add(SKU);
    }

    public void loadStore()
    {
        PluginCalls.Later(() =>
        {
            isConnected = true;
            Raise(ActionBillingSetupFinished, new BillingResult(BillingResult.OK, "Setup successful."));
        });
    }

    // Lists the products the game added; the store owns nothing for this user.
    public void retrieveProducDetails()
    {
        PluginCalls.Later(() =>
        {
            if (!isConnected) { Raise(ActionRetrieveProducsFinished, new BillingResult(BillingResult.BILLING_UNAVAILABLE, "Store not connected.")); return; }
            inventory.products.Clear();
            inventory.products.AddRange(addedProducts);
            // Clearing purchases drops anything the host put in inventory.purchases before this
            // call; Google Play would report the items the user still owns.
            inventory.purchases.Clear();
            Raise(ActionRetrieveProducsFinished, new BillingResult(BillingResult.OK, "Inventory loaded."));
        });
    }

    public void purchase(string SKU)
    {
        PluginCalls.Later(() => Raise(ActionProductPurchased, new BillingResult(BillingResult.ERROR,
            "Not paid: the stand-in store takes no payment.",
            new GooglePurchaseTemplate { SKU = SKU, state = GooglePurchaseState.CANCELED })));
    }

    public void consume(string SKU)
    {
        PluginCalls.Later(() =>
        {
            // A consume succeeds only if the host has put a PURCHASED entry for this SKU in
            // inventory.purchases and no later retrieveProducDetails has cleared it. Removing that
            // entry makes a second consume of the same SKU answer ITEM_NOT_OWNED.
            GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == SKU && p.state == GooglePurchaseState.PURCHASED);
            if (owned == null)
            {
                Raise(ActionProductConsumed, new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned.",
                    new GooglePurchaseTemplate { SKU = SKU, state = GooglePurchaseState.CANCELED }));
                return;
            }
            inventory.purchases.Remove(owned);
            Raise(ActionProductConsumed, new BillingResult(BillingResult.OK, "Consumed.", owned));
        });
    }
}

public enum GADBannerSize { BANNER, SMART_BANNER, LEADERBOARD }
public enum GoogleGender { Unknown, Male, Female }
public enum AndroidMonth { JANUARY, FEBRUARY, MARCH, APRIL, MAY, JUNE, JULY, AUGUST, SEPTEMBER, OCTOBER, NOVEMBER, DECEMBER }

public interface GoogleMobileAdBanner
{
    int id { get; }
    bool IsVisible { get; }
    void Show();
    void Hide();
    void Refresh();
}

public class AdMobBanner : GoogleMobileAdBanner
{
    public int id { get; internal set; }
    public GADBannerSize size;
    public TextAnchor anchor;
    public int x, y;
    public bool IsLoaded, IsShown = true;

    public bool IsVisible { get { return IsLoaded && IsShown && GoogleMobileAd.Banners.ContainsKey(id); } }
    public void Show() { IsShown = true; }
    public void Hide() { IsShown = false; }
    public void Refresh() { IsLoaded = false; Load(); }
    internal void Load() { PluginCalls.Later(() => IsLoaded = true); }
}

public static class GoogleMobileAd
{
    public static bool IsInited, IsInterstitialLoaded, ChildDirected;
    public static int InterstitialsShown;
    public static GoogleGender Gender;
    public static DateTime Birthday;
    public static readonly List<string> Keywords = new List<string>();
    public static readonly Dictionary<int, AdMobBanner> Banners = new Dictionary<int, AdMobBanner>();
    static int lastBannerId;
    static bool showWhenLoaded;

    public static void Init() { IsInited = true; }
    public static void SetGender(GoogleGender gender) { Gender = gender; }
    public static void AddKeyword(string keyword) { if (!Keywords.Contains(keyword)) Keywords.Add(keyword); }
    /// <summary>
    /// AndroidMonth counts from JANUARY = 0, so the +1 gives DateTime its 1-based month (MARCH, 2 →
    /// 3). The birthday is only stored here and reaches no ad request, as it would through the
    /// AdMob plug-in.
    /// </summary>
    public static void SetBirthday(int year, AndroidMonth month, int day) { Birthday = new DateTime(year, (int)month + 1, day); }
    public static void TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { ChildDirected = tagForChildDirectedTreatment; }

    public static void StartInterstitialAd()
    {
        showWhenLoaded = true;
        LoadInterstitialAd();
    }

    public static void LoadInterstitialAd()
    {
        PluginCalls.Later(() =>
        {
            IsInterstitialLoaded = true;
            if (showWhenLoaded) ShowInterstitialAd();
        });
    }

    public static void ShowInterstitialAd()
    {
        if (!IsInterstitialLoaded) return;
        IsInterstitialLoaded = showWhenLoaded = false;
        InterstitialsShown++;
    }

    public static GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size)
    {
        return AddBanner(new AdMobBanner { x = x, y = y, size = size });
    }

    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        return AddBanner(new AdMobBanner { anchor = anchor, size = size });
    }

    static AdMobBanner AddBanner(AdMobBanner banner)
    {
        banner.id = ++lastBannerId;
        Banners[banner.id] = banner;
        banner.Load();
        return banner;
    }

    public static void DestroyBanner(int id) { Banners.Remove(id); }
}
