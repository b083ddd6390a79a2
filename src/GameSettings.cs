/*
 * Settings asset, creatable from the Assets menu, holding store purchase ids and the interstitial
 * level thresholds.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class GameSettings : ScriptableObject
{
	[Header("SKU's")]
    public List<InAppByStore> PurchaseIds = new List<InAppByStore>();

    [Header("Ads")]
    public int ADS_INTERSTITIAL_MIN_LEVEL = 6;
    public int ADS_INTERSTITIAL_LEVEL_SPAN = 2;
}
