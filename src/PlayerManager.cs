/*
 * Keeps the player's stats and state and turns them into effects on the character's components:
 * skill points become health and move speed, the animation calls set the Animator's bools, a
 * weapon switch swaps the walking and combat controls, and a ray stands the character on the
 * ground. SaveManager fills the stat fields, so SetPlayerVars reflects them only after LoadGame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.Characters.ThirdPerson;

public class PlayerManager : MonoBehaviour {

	public GameManager GM;
	/// <summary>
	/// The host's Move treats mode 2 as driving, at 10 units a second, and any other mode as
	/// walking, at 4.
	/// </summary>
	public int OwnedCar,
			   PlayerMovementMode = 1,
			   PlayerHealth,
			   Player_Health,
			   Player_Stamina,
			   Player_Aiming,
			   Player_SkillPoints,
			   Player_Level,
			   Player_Experience,
			   EquippedWeapon = 1;
	public List<GameObject> PlayerCars = new List<GameObject>();
	public bool PlayingEnterExitCarAnimation;
	public bool CanEnterExitBuilding;
	public bool LockOnTarget;
	public BuildingScript CurrentBuilding;

	//------------------------------------------------
	// Apply the skills
	//------------------------------------------------
	public void SetPlayerVars(){
		// Health is 95 plus 5 per health point; the move speed likewise grows 5% per stamina point.
		PlayerHealth = 95 + (Player_Health * 5);
		// Worked numbers: stamina 1 gives a multiplier of 1.0 and stamina 3 gives 1.1; health 1
		// gives 100 and health 3 gives 110.
		GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier = 0.95f + (Player_Stamina * 0.05f);
	}

	//------------------------------------------------
	// Animations
	//------------------------------------------------
	public void TurnOffAllAnimations(){
		Animator Anim = GetComponent<Animator>();
		Anim.SetBool("Idle",false);
		Anim.SetBool("Walk",false);
		Anim.SetBool("EnterCar",false);
		Anim.SetBool("ExitCar",false);
	}
	public void SetIdle(){
		GetComponent<Animator>().SetBool("Idle",true);
	}

	//------------------------------------------------
	// Take a weapon out, or put it away with ID 0
	//------------------------------------------------
	public void SwitchWeapon(int ID){
		GM.CombatMode = ID != 0;
		GM.WalkingControls.SetActive(ID == 0);
		GM.CombatControls.SetActive(ID != 0);
	}

	//------------------------------------------------
	// Stand the character on the ground below it
	//------------------------------------------------
	public void SetCorrectYPosition(){
		RaycastHit Hit;
		// The ray starts one unit above the character, so ground a little above its feet is still
		// found; with no hit the position stays as it was.
		if(Physics.Raycast(transform.position + Vector3.up,Vector3.down,out Hit)){
			transform.position = Hit.point;
		}
	}
}
