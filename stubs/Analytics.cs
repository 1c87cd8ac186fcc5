// Stand-in for the Google Analytics plug-in, which can't be had here: a hit is printed, not sent.
using UnityEngine;

public class Analytics {
	public static Analytics gua = new Analytics();

	public void sendEventHit(string Category, string Action, string Label, int Value){
		Debug.Log("Analytics: " + Category + " / " + Action + " / " + Label + " / " + Value);
	}
}
