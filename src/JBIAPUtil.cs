/*
 * Holds the product ID of each in-app item as a shared string constant. JBGPPaymentManager
 * compares purchase SKUs against seven of these constants to decide which items are not consumed.
 * Creating an instance fills IAPList with all 25 IDs.
 */
using System.Collections.Generic;
using UnityEngine;

public class JBIAPUtil {


    /// <summary>
    /// Each value must match the ID registered with the store exactly, because SKU checks elsewhere
    /// use plain string equality.
    /// </summary>
    public const string copcardpack = "com.cnrjb2.copcardpack";
    public const string spycardpack = "com.cnrjb2.spycardpack";
    public const string weaponmasterrune = "com.cnrjb2.weaponmasterrune";
    public const string armormasterrune = "com.cnrjb2.armormasterrune";
    public const string namemodifycard = "com.cnrjb2.namemodifycard";

    public const string gemslv1pack = "com.cnrjb2.gemslv1pack";
    public const string gemslv2pack = "com.cnrjb2.gemslv2pack";
    public const string gemscombinedpack = "com.cnrjb2.gemscombinedpack";

    public const string limitedweaponpack = "com.cnrjb2.limitedweaponpack";
    public const string limitedarmorpack = "com.cnrjb2.limitedarmorpack";

    public const string sprintpotionpacksmall = "com.cnrjb2.sprintpotionpacksmall";
    public const string sprintpotionpackbig = "com.cnrjb2.sprintpotionpackbig";
    public const string ragepotionpacksmall = "com.cnrjb2.ragepotionpacksmall";
    public const string ragepotionpackbig = "com.cnrjb2.ragepotionpackbig";
    public const string recoverypotionpacksmall = "com.cnrjb2.recoverypotionpacksmall";
    public const string recoverypotionpackbig = "com.cnrjb2.recoverypotionpackbig";
    public const string consumablescombinedpack = "com.cnrjb2.consumablescombinedpack";


    public const string coinsx30 = "com.cnrjb2.coinsx30";
    public const string coinsx160 = "com.cnrjb2.coinsx160";
    public const string coinsx660 = "com.cnrjb2.coinsx660";
    public const string weaponusecardpack = "com.cnrjb2.weaponusecardpack";
    public const string armorusecardpack = "com.cnrjb2.armorusecardpack";
    public const string noads = "com.cnrjb2.noads";


    public const string skinmasterrune = "com.cnrjb2.skinmasterrune";
    public const string christmaspack = "com.cnrjb2.christmaspack";


    /// <summary>
    /// Public and mutable. Each JBIAPUtil instance gets its own list, filled once by the
    /// constructor; List does not reject an entry that is added a second time.
    /// </summary>
    public List<string> IAPList = new List<string>();

    /// <summary>
    /// Adds all 25 constants once each, in the order they are declared above.
    /// </summary>
    public JBIAPUtil()
    {
        IAPList.Add(copcardpack);
        IAPList.Add(spycardpack);
        IAPList.Add(weaponmasterrune);
        IAPList.Add(armormasterrune);
        IAPList.Add(namemodifycard);
        IAPList.Add(gemslv1pack);
        IAPList.Add(gemslv2pack);
        IAPList.Add(gemscombinedpack);
        IAPList.Add(limitedweaponpack);
        IAPList.Add(limitedarmorpack);

        IAPList.Add(sprintpotionpacksmall);
        IAPList.Add(sprintpotionpackbig);
        IAPList.Add(ragepotionpacksmall);
        IAPList.Add(ragepotionpackbig);
        IAPList.Add(recoverypotionpacksmall);
        IAPList.Add(recoverypotionpackbig);
        IAPList.Add(consumablescombinedpack);

        IAPList.Add(coinsx30);
        IAPList.Add(coinsx160);
        IAPList.Add(coinsx660);
        IAPList.Add(weaponusecardpack);
        IAPList.Add(armorusecardpack);

        IAPList.Add(noads);


        IAPList.Add(skinmasterrune);
        IAPList.Add(christmaspack);

    }
}
