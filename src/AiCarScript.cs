using UnityEngine;
using System.Collections;

public class AiCarScript : MonoBehaviour {

	public GameObject DrivableCar;
	[HideInInspector]
	public GameObject ReplacedCar;

	//------------------------------------------------
	// Swap this traffic car for a drivable copy
	//------------------------------------------------
	public void ReplaceWithDrivableCar(){
		// The copy is kept among the player's cars, so that the player can get back into it later.
		ReplacedCar = (GameObject)Instantiate(DrivableCar,transform.position,transform.rotation);
		ReplacedCar.SetActive(true);
		GameObject.Find("GameManager").GetComponent<GameManager>().PM.PlayerCars.Add(ReplacedCar);
		Destroy(gameObject);
	}
}
