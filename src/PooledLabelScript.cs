using UnityEngine;
using System.Collections;

public class PooledLabelScript : MonoBehaviour {

	public Camera GameCamera;
	public GameObject DollarsIcon;
	public Vector3 TargetPosition;
	public bool DoFollow;
	float ShownTime;
	Vector3 Spot;

	void Update(){
		// The label rises above its spot for 1.5 seconds, following its target on the screen when
		// DoFollow, then hides and waits to be reused.
		if(ShownTime == 0){Spot = transform.localPosition;}
		if(DoFollow){
			Vector3 ScreenPos = GameCamera.WorldToScreenPoint(new Vector3(TargetPosition.x,TargetPosition.y + 2,TargetPosition.z));
			Spot = new Vector3(ScreenPos.x - (Screen.width / 2),ScreenPos.y - (Screen.height / 2),0);
		}
		ShownTime += Time.deltaTime;
		transform.localPosition = Spot + Vector3.up * (ShownTime * 50);
		if(ShownTime > 1.5f){
			ShownTime = 0;
			DollarsIcon.SetActive(false);
			gameObject.SetActive(false);
			enabled = false;
		}
	}
}
