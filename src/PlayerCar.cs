using UnityEngine;
using System.Collections;

public class PlayerCar : MonoBehaviour {

	public int CarType, CarReward;
	public GameObject CarDoor,
					  Waypoints,
					  MergedModel,
					  PartsModel;
	// The door waypoints CWP_1, CWP_2A, CWP_2B, CWP_3A, CWP_3B and CWP_4, children of Waypoints.
	public GameObject[] CWP;

	//------------------------------------------------
	// Merged model, or the model of parts whose door opens
	//------------------------------------------------
	public void SwitchToMergedModel(bool Merged){
		MergedModel.SetActive(Merged);
		PartsModel.SetActive(!Merged);
	}

	//------------------------------------------------
	// Turn the car's driving parts on or off
	//------------------------------------------------
	public void SwitchToDrivingMode(bool Driving){
		GetComponent<RCCCarControllerV2>().enabled = Driving;
		GetComponent<RCCCarCameraConfig>().enabled = Driving;
		enabled = Driving;
	}
}
