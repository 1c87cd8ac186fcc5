// Stand-in for Unity's Standard Assets third-person character, which can't be had here: the members
// that the game calls, and the walk along the door waypoints to the car.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson {

	public class ThirdPersonCharacter : MonoBehaviour {
		public Animator m_Animator;
		public float m_MoveSpeedMultiplier = 1;

		void Awake(){
			m_Animator = GetComponent<Animator>();
		}
	}

	public class ThirdPersonUserControl : MonoBehaviour {
		public List<GameObject> PlayerWaypoints = new List<GameObject>();
		public bool WalkingWaypoints;

		// The character walks, at 2 units a second times its move speed multiplier, to the last waypoint,
		// drops it and goes on to the one before; once the first (CWP_1, at the door) is reached, the car
		// that the waypoints belong to is entered.
		void Update(){
			if(!WalkingWaypoints){ return; }
			if(PlayerWaypoints.Count == 0){
				WalkingWaypoints = false;
				return;
			}
			GameObject Waypoint = PlayerWaypoints[PlayerWaypoints.Count - 1];
			Vector3 Way = Waypoint.transform.position - transform.position;
			Way.y = 0;
			float Step = 2 * GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier * Time.deltaTime;
			if(Way.magnitude > Step){
				transform.rotation = Quaternion.LookRotation(Way);
				transform.position += Way.normalized * Step;
				return;
			}
			transform.position += Way;
			PlayerWaypoints.RemoveAt(PlayerWaypoints.Count - 1);
			if(PlayerWaypoints.Count == 0){
				WalkingWaypoints = false;
				GameObject.Find("GameManager").GetComponent<GameManager>().StartCoroutine("EnterVehicle", Waypoint.transform.parent.parent.gameObject);
			}
		}
	}
}
