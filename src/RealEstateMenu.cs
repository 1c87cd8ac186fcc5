/*
 * Shows the first of the real estate menu's two tabs and hides the second.
 */
using UnityEngine;
using System.Collections;

public class RealEstateMenu : MonoBehaviour {

	public GameObject Tab1, Tab2;

	public void SelectTab_1(){
		Tab1.SetActive(true);
		Tab2.SetActive(false);
	}
}
