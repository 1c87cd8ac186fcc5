using UnityEngine;
using System.Collections;

public class WeaponInformation : MonoBehaviour {

	public UISprite WeaponIcon;

	//------------------------------------------------
	// Show the weapon on the HUD
	//------------------------------------------------
	public void SetWeaponInformation(int WeaponID, bool Option){
		// No behaviour is known for the flag.
		WeaponIcon.spriteName = "Weapon_" + WeaponID;
	}
}
