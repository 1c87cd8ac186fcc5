using UnityEngine;
using System.Collections;

public class SaveManager : MonoBehaviour {

	public GameManager GM;

	//------------------------------------------------
	// Load the save into the game and the player
	//------------------------------------------------
	public void LoadGame(){
		// A new game owns car 1, is at level 1 and has one point in each skill (1 health point
		// gives 100 health).
		GM.Money = PlayerPrefs.GetInt("Money");
		GM.GoldBars = PlayerPrefs.GetInt("GoldBars");
		GM.PM.OwnedCar = PlayerPrefs.GetInt("OwnedCar",1);
		GM.PM.Player_Health = PlayerPrefs.GetInt("Player_Health",1);
		GM.PM.Player_Stamina = PlayerPrefs.GetInt("Player_Stamina",1);
		GM.PM.Player_Aiming = PlayerPrefs.GetInt("Player_Aiming",1);
		GM.PM.Player_SkillPoints = PlayerPrefs.GetInt("Player_SkillPoints");
		GM.PM.Player_Level = PlayerPrefs.GetInt("Player_Level",1);
		GM.PM.Player_Experience = PlayerPrefs.GetInt("Player_Experience");
	}

	//------------------------------------------------
	// Save the game and the player
	//------------------------------------------------
	public void SaveGame(bool Option){
		// Every caller passes false; no behaviour is known for the flag.
		PlayerPrefs.SetInt("Money",GM.Money);
		PlayerPrefs.SetInt("GoldBars",GM.GoldBars);
		PlayerPrefs.SetInt("OwnedCar",GM.PM.OwnedCar);
		PlayerPrefs.SetInt("Player_Health",GM.PM.Player_Health);
		PlayerPrefs.SetInt("Player_Stamina",GM.PM.Player_Stamina);
		PlayerPrefs.SetInt("Player_Aiming",GM.PM.Player_Aiming);
		PlayerPrefs.SetInt("Player_SkillPoints",GM.PM.Player_SkillPoints);
		PlayerPrefs.SetInt("Player_Level",GM.PM.Player_Level);
		PlayerPrefs.SetInt("Player_Experience",GM.PM.Player_Experience);
		PlayerPrefs.Save();
	}
}
