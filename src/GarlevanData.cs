using UnityEngine;

/// <summary>
/// Keys and addresses of the outside services, loaded by DataLoader from the "garlevandata" asset.
/// </summary>
public class GarlevanData : ScriptableObject
{
    public string ANDROID_INAPP_PUBLIC_KEY;
    public string APPODEAL_ADS_APP_ID_ANDROID;
    public string StoreAppURL;
}
