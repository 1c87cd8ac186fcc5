// Stand-in for the ad layer, which can't be had here: no ad is shown; it prints that one would be.
using System.Collections;
using UnityEngine;

public class AdmobLoadingScreen : MonoBehaviour {
	public void ShowInterstitialAd(string Code){
		Debug.Log("Ad: an interstitial (" + Code + ") would be shown here");
	}
}

// Sits on the LoadingScreenLoader object and sets instance when that object is first active.
public class LoadMaster : MonoBehaviour {
	public static LoadMaster instance;
	public AdmobLoadingScreen ALS;
	public string AdCode;

	void Awake(){
		instance = this;
	}

	public IEnumerator ShowAdvertisement(){
		ALS.ShowInterstitialAd(AdCode);
		yield break;
	}
}
