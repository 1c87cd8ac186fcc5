/*
 * Moves the character between a building's entrance and its interior. EnterBuilding records the
 * building as the player manager's current one and hides the minimap; for a mission it also shows
 * the gangsters and sets GangstersToKill to their number. ExitBuilding undoes these steps, clears
 * IsInsideBuilding and shows the enter/exit button again.
 */
using UnityEngine;
using System.Collections;

public class BuildingScript : MonoBehaviour {

	public GameManager GM;
	// 1 high class, 3 low class, 4 middle class
	public int BuildingType;
	public GameObject BuildingCarSpawnPosition,
					  Entrance,
					  Interior,
					  Gangsters;

	//------------------------------------------------
	// Enter the building, for a mission or not
	//------------------------------------------------
	public void EnterBuilding(bool Mission){
		GM.PM.CurrentBuilding = this;
		GM.PlayerCharacter.transform.position = Interior.transform.position;
		GM.MiniMap.SetActive(false);
		if(Mission){
			Gangsters.SetActive(true);
			GM.GangstersToKill = Gangsters.transform.childCount;
		}
	}

	//------------------------------------------------
	// Exit the building
	//------------------------------------------------
	public void ExitBuilding(){
		GM.PlayerCharacter.transform.position = Entrance.transform.position;
		Gangsters.SetActive(false);
		GM.IsInsideBuilding = false;
		GM.PM.CurrentBuilding = null;
		GM.EnterExitTexture.gameObject.SetActive(true);
		GM.MiniMap.SetActive(true);
	}
}
