/*
 * Walks the player through eight text steps. StartTutorial shows step 0, the next button advances
 * up to step 6, EnteredCar jumps to step 7, and Update, once GangstersKilled is set at step 7,
 * ends the tutorial, saves the game and hides itself. AtTutorialStep indexes Steps directly, so it
 * stays within 0 to 7.
 */
using UnityEngine;
using System.Collections;

public class TutorialScript : MonoBehaviour {

	public GameManager GM;
	public UILabel TutorialText;
	public GameObject NextButton;
	public int AtTutorialStep;
	public bool GangstersKilled;
	// Step 6 waits for EnteredCar and step 7 for GangstersKilled; the others wait for the next button.
	string[] Steps = {
		"Welcome to the city!\nThis short tutorial shows you around.",
		"Walk around with the joystick on the left.",
		"Your money and gold bars are shown at the top.",
		"The pause menu holds the missions, the shop, your skills and your real estate.",
		"Missions give money and experience. Level up to earn skill points.",
		"The minimap shows where you are and where to go.",
		"Walk to your car and press the car button to get in.",
		"A gangster hideout needs clearing.\nOpen the weapons menu, pick your weapon and start the mission."
	};

	//------------------------------------------------
	// Start, steps and end of the tutorial
	//------------------------------------------------
	public void StartTutorial(){
		AtTutorialStep = 0;
		ShowStep();
	}
	public void NextStep(){
		if(AtTutorialStep < 6){
			AtTutorialStep++;
			ShowStep();
		}
	}
	public void EnteredCar(){
		AtTutorialStep = 7;
		ShowStep();
	}
	void ShowStep(){
		TutorialText.text = Steps[AtTutorialStep];
		NextButton.SetActive(AtTutorialStep < 6);
	}

	void Update(){
		if(AtTutorialStep == 7 && GangstersKilled){
			GM.Tutorial = false;
			GM.SAVE.SaveGame(false);
			// Once hidden, Update no longer runs, so the ending happens only once.
			gameObject.SetActive(false);
		}
	}
}
