/*
 * Lists the in-app products configured for one store.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

[System.Serializable]
public class InAppByStore {
	public AppStore Store;
	public List<InAppManager.IAP> Iap = new List<InAppManager.IAP>();
}
