// Stand-in for the car controller asset, which can't be had here: the members that the game calls.
using UnityEngine;

// While enabled, the camera follows playerCar at distance and height, looking at it raised by heightOffset.
public class RCCCarCamera : MonoBehaviour {
	public float distance, height, heightOffset;
	public bool FollowPlayer = true;
	public Transform playerCar;
	public Rigidbody playerRigid;

	void Update(){
		transform.position = playerCar.position - playerCar.forward * distance + Vector3.up * height;
		transform.LookAt(playerCar.position + Vector3.up * heightOffset);
	}
}

// The speed, in km/h, comes from the car's rigidbody velocity.
public class RCCCarControllerV2 : MonoBehaviour {
	public float speed;

	void Update(){
		speed = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
	}
}

public class RCCCarCameraConfig : MonoBehaviour { }
