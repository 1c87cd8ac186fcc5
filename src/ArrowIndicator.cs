using UnityEngine;
using System.Collections;

public class ArrowIndicator : MonoBehaviour {

	public GameManager GM;

	//------------------------------------------------
	// Shown while there is a mission
	//------------------------------------------------
	public void CheckMission(){
		gameObject.SetActive(GM.HasMission);
	}

	void Update(){
		CheckMission();
		// The target: the package until it is picked up, then its delivery spot; the car delivery
		// spot once the mission car is driven.
		GameObject Target = null;
		if(GM.CurrentMissionType == 2){
			Target = GM.HasPackage ? GM.PackageDeliverySpot : GM.TargetPackage;
		}
		if(GM.CurrentMissionType == 1 && GM.IsDrivingMissionCar){
			Target = GM.CarDeliverySpot;
		}
		transform.position = GM.PlayerGameObject.transform.position + Vector3.up * 3;
		if(Target != null){
			transform.LookAt(Target.transform.position);
		}
	}
}
