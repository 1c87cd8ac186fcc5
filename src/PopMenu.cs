using UnityEngine;
using System.Collections;

public class PopMenu : MonoBehaviour {

	public GameManager GM;
	public UILabel PopText;
	public UITexture PopImage;
	public GameObject OkButton,
					  YesButton,
					  NoButton;
	public bool PopOpen;
	int PopAction;

	//------------------------------------------------
	// Open the pop-up
	//------------------------------------------------
	public void NewPopMenu(int Type, bool Notice, int Action, string Text, Texture2D Image, bool Option_1, bool Option_2){
		// A notice has an OK button; a question has Yes and No, and Yes does what Action asks. Type 1
		// also shows the image. No behaviour is known for the last two flags.
		PopAction = Action;
		PopText.text = Text;
		PopImage.mainTexture = Image;
		PopImage.gameObject.SetActive(Type == 1);
		OkButton.SetActive(Notice);
		YesButton.SetActive(!Notice);
		NoButton.SetActive(!Notice);
		gameObject.SetActive(true);
		PopOpen = true;
	}

	//------------------------------------------------
	// OK and No close the pop-up
	//------------------------------------------------
	public void CloseMenu(){
		PopOpen = false;
		gameObject.SetActive(false);
	}

	//------------------------------------------------
	// Yes closes the pop-up and does its action
	//------------------------------------------------
	public void Yes(){
		CloseMenu();
		if(PopAction == 1){
			GM.AcceptMission_StealCar();
		}else if(PopAction == 2){
			GM.AcceptMission_Package();
		}else if(PopAction == 3){
			GM.ShowWeaponMenu();
		}else if(PopAction == 5){
			GM.ShowShopMenuTab_2();
		}else if(PopAction == 7){
			GM.AcceptMission_Shootout();
		}else if(PopAction == 20){
			Application.OpenURL("market://details?id=" + GM.BundleIndentifier);
		}else if(PopAction == 21){
			// Leaving the building fails a shootout that is still under way there.
			if(GM.CurrentMissionType == 3){
				GM.ShootOutFailed();
			}else{
				GM.PM.CurrentBuilding.ExitBuilding();
			}
		}
	}
}
