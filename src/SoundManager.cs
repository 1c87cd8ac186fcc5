/*
 * Plays one clip per game event through the AudioSource on the same object, each method playing
 * its own field's clip once. Scene.Build adds that AudioSource and fills every clip field.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

	public AudioClip Click,
					 EnterCar,
					 MissionFinish,
					 EarnedMoney,
					 BuyItem,
					 LevelUp;

	public void PlayClick(){
		GetComponent<AudioSource>().PlayOneShot(Click);
	}
	public void PlayEnterCar(){
		GetComponent<AudioSource>().PlayOneShot(EnterCar);
	}
	public void PlayMissionFinish(){
		GetComponent<AudioSource>().PlayOneShot(MissionFinish);
	}
	public void PlayEarnedMoney(){
		GetComponent<AudioSource>().PlayOneShot(EarnedMoney);
	}
	public void PlayBuyItem(){
		GetComponent<AudioSource>().PlayOneShot(BuyItem);
	}
	public void PlayLevelUp(){
		GetComponent<AudioSource>().PlayOneShot(LevelUp);
	}
}
