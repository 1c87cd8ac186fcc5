using UnityEngine;
using System.Collections;

public class OpenCarDoor : MonoBehaviour {

	public bool StartAnimation;
	float AnimationTime;

	void Update(){
		// The door swings open to 70 degrees in the first second, stays open and shuts again
		// between 3.5 and 4.5 seconds, within the 5.4 seconds that entering or exiting takes.
		if(StartAnimation){
			AnimationTime += Time.deltaTime;
			transform.localRotation = Quaternion.Euler(0,-70 * Mathf.Clamp01(Mathf.Min(AnimationTime,4.5f - AnimationTime)),0);
			if(AnimationTime >= 4.5f){
				AnimationTime = 0;
				StartAnimation = false;
			}
		}
	}
}
