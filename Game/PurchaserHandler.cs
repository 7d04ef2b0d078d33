/*
 * Only holds ShopLoader and LoadPlayerData references; it defines no behaviour.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaserHandler : MonoBehaviour {

    public ShopLoader mShopLoader;
    public LoadPlayerData mLoadPlayerData;

}
