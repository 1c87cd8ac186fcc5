using UnityEngine;
using System.Collections;

public class GameCameraScript : MonoBehaviour {

	public Transform Target;

	void Update(){
		// Behind the character at the game camera's distance and height, looking at it raised by
		// heightOffset.
		RCCCarCamera Settings = GetComponent<RCCCarCamera>();
		transform.position = Target.position - Target.forward * Settings.distance + Vector3.up * Settings.height;
		transform.LookAt(Target.position + Vector3.up * Settings.heightOffset);
	}
}
